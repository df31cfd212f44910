/*
 * Requests activation of a unit skin, rejecting with ArgumentException any type that is not a key
 * in Models.con.unitSkins.
 */
using drataVio.models;
using System;

namespace drataVio.core.actions
{
    public sealed class ActivateUnitSkin:AbstractUpdate<DefaultResult> {
        public ActivateUnitSkin(string type):base("activateUnitSkin") {
            if (!Models.con.unitSkins.ContainsKey(type)) {
                throw new ArgumentException("type = " + type);
            }
            this.AddField("type", type);
        }
    }
}
