/*
 * Describes a battle opponent: sector, profile, unit counts and positions keyed by string, and the
 * unit bonus and skin. The properties are set only in the constructors.
 */
using System.Collections.Generic;
using Assets.scripts.models;
using drataVio.models;
using drataVio.models.profiles;

namespace battle
{
    public sealed class BattleTargetModel
    {
        public BattleTargetModel(int sectorID, IProfile profile, Dictionary<string, int> units, Dictionary<string, int> positions, string unitBonus, string unitSkin)
        {
            // Targets that are not revenge use originalBattleID 0.
            originalBattleID = 0;
            this.sectorID = sectorID;
            this.profile = profile;
            this.units = units;
            this.unitBonus = unitBonus;
            this.unitSkin = unitSkin;
            this.positions = positions;
        }

        public BattleTargetModel(Revenge revenge)
        {
            // A revenge target uses the fixed revenge sector and keeps the ID of the battle it
            // answers. The dictionaries are the revenge object's own instances, not copies.
            sectorID = Constants.Sector.REVENGE_SECTOR_ID;
            originalBattleID = revenge.battleID;
            profile = revenge.opponent;
            units = revenge.units;
            positions = revenge.positions;
            unitBonus = revenge.unitBonus;
            unitSkin = revenge.unitSkin;
        }

        public int sectorID { get; private set; }
        public IProfile profile { get; private set; }
        public Dictionary<string, int> units { get; private set; }
        public Dictionary<string, int> positions { get; private set; }
        public string unitSkin { get; private set; }
        public string unitBonus { get; private set; }
        public int originalBattleID { get; private set; }
    }
}
