/*
 * Holds a revenge fight's data: battle ID, opponent profile, unit counts and positions, wares and
 * two cosmetic strings. Whether the fight is running is read from the shared map model's active
 * battles under a fixed sector key, not from battleID.
 */
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types;
using System.Collections.Generic;

namespace Assets.scripts.models {
    public sealed class Revenge {

        // ==[ FIELDS ]=========================================================

        public int battleID;
        public IUserProfileable opponent;
        public Dictionary<string, int> units;
        public Dictionary<string, int> positions;
        public Ware wares;
        public string unitBonus, unitSkin;


        public bool IsBattleActive() {
            // The active battle for this case is looked up under the fixed revenge sector key.
            return Models.map.activeBattles.ContainsKey(Constants.Sector.REVENGE_SECTOR_ID);
        }

        public Map.ActiveBattle GetActiveBattle() {
            // Checked first so that a missing entry returns null instead of throwing from the
            // dictionary indexer.
            if (!IsBattleActive())
                return null;

            return Models.map.activeBattles[Constants.Sector.REVENGE_SECTOR_ID];
        }

    }
}
