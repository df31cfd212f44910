/*
 * Action "upgradeBuilding" that throws ArgumentException for any type missing from
 * Models.con.buildings, before the field is added.
 */
using System;
using drataVio.models;

namespace drataVio.core.actions
{
    public sealed class UpgradeBuilding : AbstractUpdate<DefaultResult>
    {
        public UpgradeBuilding(String type)
            : base("upgradeBuilding")
        {
            if (!Models.con.buildings.ContainsKey(type))
                throw new ArgumentException("type = " + type);

            AddField("type", type);
        }
    }
}
