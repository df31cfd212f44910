/*
 * Action "startBattle" that returns a GetBattleInfo.Result; all six arguments travel inside one
 * JSON "params" object.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace drataVio.core.actions
{
    public sealed class StartBattle : AbstractUpdate<GetBattleInfo.Result>
    {

        public StartBattle(int _sectorID, Dictionary<string, int> _units, Dictionary<string, int> _positions, List<string> _boosters,
            int _defenderUserID, int _originalBattleID)
            : base("startBattle")
        {
            // The anonymous type's property names become the JSON keys, so renaming one changes
            // what the server receives.
            AddField("params", JsonConvert.SerializeObject(new
            {
                sectorID = _sectorID,
                units = _units,
                positions = _positions,
                boosters = _boosters,
                defenderUserID = _defenderUserID,
                originalBattleID = _originalBattleID
            }));
        }
    }

}
