/*
 * Action "setTownDefense" that packs units, positions and boosters into one JSON "params" object,
 * e.g. {"units":{...},"positions":{...},"boosters":[...]}, and reads back a GetBattleInfo.Result.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace drataVio.core.actions
{
    public class SetTownDefense : AbstractUpdate<GetBattleInfo.Result>
    {

        public SetTownDefense(Dictionary<string, int> _units, Dictionary<string, int> _positions, List<string> _boosters)
            : base("setTownDefense")
        {
            AddField("params", JsonConvert.SerializeObject(new
            {
                units = _units,
                positions = _positions,
                boosters = _boosters
            }));
        }
    }
}
