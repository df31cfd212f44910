/*
 * Action "setTraining" that serializes the whole string-keyed training dictionary to JSON and
 * sends it as "params".
 */
using System.Collections.Generic;
using drataVio.models;
using Newtonsoft.Json;

namespace drataVio.core.actions
{
    public sealed class SetTraining : AbstractUpdate<DefaultResult>
    {
        public SetTraining(Dictionary<string, Town.UnitTraining> training)
            : base("setTraining")
        {
            AddField("params", JsonConvert.SerializeObject(training));
        }
    }
}
