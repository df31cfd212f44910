/*
 * Shows a TrainingUnit for one type. Setting the type before activation lets the unit's OnEnable
 * read the new type when the object turns on, and Refresh then fills in the bonuses.
 */
using static drataVio.models.Town;
using UnityEngine;

namespace prefabs {
    public class UnitDisplay : MonoBehaviour {
        public TrainingUnit unit;
        public void Enable(string unitType, UnitTraining currentTraining) {
            unit.SetUnitType(unitType);
			gameObject.SetActive(true);
            unit.Refresh(currentTraining);
        }
        public void Disable() {
			gameObject.SetActive(false);
        }
    }
}
