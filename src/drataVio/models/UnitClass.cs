using Newtonsoft.Json;
using System;
using System.Linq;

namespace drataVio.models {
    public sealed class UnitClass {

        // ==[ FIELDS ]=========================================================

        private readonly string _name;
        private readonly string _nextClass;
        private readonly string _titleID;
        private readonly Constants.Unit _firstUnit;


        private UnitClass(string name, string nextClass, string titleID, Constants.Unit[] units) {
            _name = name;
            _nextClass = nextClass;
            _titleID = titleID;
            // Throws if the array is empty; only the first unit is kept.
            _firstUnit = units[0];
        }

        /// <summary>
        /// These are built when the class is first used, so the constants must be loaded by then.
        /// </summary>
        public static readonly UnitClass BATTLE = new UnitClass("battle", "unitBattle", "title.offense", Models.con.battleUnits);
        public static readonly UnitClass DEFENSE = new UnitClass("defense", "unitDefense", "title.defense", Models.con.defenseUnits);


        // ==[ METHODS ]========================================================

        public override string ToString() {
            return _name;
        }

        public string GetTitle() {
            return Models.i18n.Get(_titleID);
        }

        public Constants.Unit GetFirstUnit() {
            return _firstUnit;
        }

        /// <summary>
        /// Gets the number of units that can be built immediectly.
        /// </summary>
        /// <returns>The number of units that can be built immediectly (but requires coins)</returns>
        public int GetRecruitableUnitCount() {
            return Models.town.recruitableUnits[this._name];
        }

        /// <summary>
        /// Gets the number of currently built units.
        /// </summary>
        /// <returns>The number of currently built units</returns>
        public int GetUnitCount() {
            // Each unit type in the town must exist in the constants.
            return Models.town.GetUnits().Where(e => Models.con.units[e.Key].clazz == this._name).Sum(e => e.Value);
        }

        /// <summary>
        /// Gets the total number of units that are currently in production (i.e. are in the queue).
        /// </summary>
        /// <returns>The number of units that are currently being built.</returns>
        public int GetNextUnitCount() {
            // Counts units still to be built across all queue entries of this class.
            return Models.town.next.Values.Where(n => n.clazz == _nextClass).Sum(n => n.GetNumLeft());
        }

        public int GetMaxUnitCount() {
            // In-training units appear in GetUnits as negative offsets and again in
            // GetNextUnitCount.
            return GetUnitCount() + GetRecruitableUnitCount() + GetNextUnitCount();
        }

        public Town.NextEntry GetNext() {
            return Models.town.GetNext(_nextClass);
        }

        /// <summary>
        /// Gets the unit class instance from the given name
        /// </summary>
        /// <param name="name">The name of the unit class</param>
        /// <returns>The <tt>UnitClass</tt> instance for the specified name</returns>
        /// <exception cref="ArgumentException">If the unit class is not known</exception>
        public static UnitClass FromString(string name) {
            switch (name) {
                case "battle":  return UnitClass.BATTLE;
                case "defense": return UnitClass.DEFENSE;
                default:        throw new ArgumentException("name = " + name);
            }
        }

        public static UnitClass FromBuildingType(string name) {
            switch (name) {
                case "barracks":    return UnitClass.BATTLE;
                case "defense":     return UnitClass.DEFENSE;
                default:            throw new ArgumentException("name = " + name);
            }
        }
    }
}
