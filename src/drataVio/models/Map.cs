/*
 * Holds the campaign map state: outpost transports keyed by outpost type, sectors with their
 * troops, and running battles keyed by sector ID. Sectors and the revenge model look up running
 * battles through the shared Models.map instance, so they read the same dictionary. Outpost order
 * comes from the constants model, where the lowest configured outpost ID counts as the first, and
 * sector loot is priced from the first battle unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft;
using Newtonsoft.Json;
using UnityEngine;
using Constants = drataVio.models.Constants;
using drataVio.models.types;

namespace drataVio.models {
    public sealed class Map : ChangeEventSource<Map> {

        // ==[ CLASSES ]========================================================

        public sealed class Transport {
            public int outpostID;
            public bool hasUnreadTransports;
            public string wareType;
            public string status;
            public DateTime? dtStart;
            public DateTime? dtEnd;
            public int amount;

            public bool IsLoading() { return status == "loading"; }
            public bool IsUnloading() { return status == "unloading"; }
            public bool IsActive() { return status == "active"; }
            public bool IsReturn() { return status == "return"; }
            /// <summary>
            /// Outbound and returning trips both count as moving; loading and unloading do not.
            /// </summary>
            public bool IsMoving() { return status == "active" || status == "return"; }
        }

        public sealed class ActiveBattle {
            public int sectorID;
            public int battleID;
            public DateTime dtEnd;
        }

        public sealed class Sector {
            public int sectorID;
            public Dictionary<string, int> units;
            public Dictionary<string, int> positions;
            public bool isLiberated;

            public bool IsBattleActive() {
                return Models.map.activeBattles.ContainsKey(sectorID);
            }

            public ActiveBattle GetActiveBattle() {
                ActiveBattle ab;
                return Models.map.activeBattles.TryGetValue(sectorID, out ab) ? ab : null;
            }

            public bool MaySwitchOpponent() {
                int units = this.units.Sum(u => u.Value);
                // Example: a sector holding 10 and 6 units sums to 16, which meets the minimum of
                // 15.
                return units >= SWITCH_MIN_UNITS;
            }
        }


        // ==[ FIELDS ]=========================================================

        private const float LOOT_FACTOR = 0.5f;
        private const int SWITCH_MIN_UNITS = 15;

        public const int ITERATIONS_PER_MAP = 22;


        public Dictionary<string, Transport> transports = new Dictionary<string, Transport>();
        public List<Sector> sectors;
        public Dictionary<int, ActiveBattle> activeBattles;


        // ==[ METHODS ]========================================================

        public Map() {}

        // <<Models>>
        public override Models.Types type { get { return Models.Types.map; } }

        public bool IsOutpostUnlocked(string outpostType) {
            return transports.ContainsKey(outpostType);
        }

        public string GetFirstOutpostTag() {
            // Min throws if no outposts are configured; the transport whose ID equals the result
            // supplies the tag.
            int firstOutpostID = Models.con.outposts.Keys.Min();

            foreach (Transport t in transports.Values) {
                if (t.outpostID == firstOutpostID) {
                    return "outpost." + t.wareType;
                }
            }

            return "outpost.oil";   // Default value
        }

        public Ware GetSectorLoot(int sectorID) {
            // Use the first battle unit type as the average unit type in that sector
            Sector sector = sectors[sectorID];
            Constants.Unit unit = UnitClass.BATTLE.GetFirstUnit();

            int units = sector.units.Sum(u => u.Value);
            // Example: if that unit costs 100 money and the sector holds 12 units, the loot is
            // round(100 × 12 × 0.5) = 600 money and nothing else.
            return new Ware(Mathf.RoundToInt(unit.costs.money * units * LOOT_FACTOR), 0, 0, 0, 0);
        }

        public string GetRegionName(int region) {
            return Models.i18n.Get("map.region." + region);
        }

        public int GetNextOutpostID() {
            // DefaultIfEmpty makes the highest assigned ID 0 when there are no transports, so the
            // lowest configured ID above 0 is chosen.
            int assigned = Enumerable.Select(transports.Values, t => t.outpostID).DefaultIfEmpty().Max();
            // Example: assigned IDs 1 and 2 with configured IDs 1, 2, 3 and 5 give 3; when no
            // configured ID lies above the highest assigned one, the result is 0.
            return Enumerable.Where(Models.con.outposts.Keys, id => id > assigned).DefaultIfEmpty().Min();
        }
    }
}
