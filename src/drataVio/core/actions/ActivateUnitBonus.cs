/*
 * Requests activation of a unit bonus, rejecting with ArgumentException any type that is not a key
 * in Models.con.unitBonusItems.
 */
using System;
using drataVio.models;

namespace drataVio.core.actions {
    public sealed class ActivateUnitBonus : AbstractUpdate<DefaultResult> {
        public ActivateUnitBonus (string type):base("activateUnitBonus") {
            if (!Models.con.unitBonusItems.ContainsKey(type)) {
                throw new ArgumentException("type = " + type);
            }
            this.AddField("type", type);
        }
    }
}
