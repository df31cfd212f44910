/*
 * Fills one row of the money overview for a single building: its name, its level, its production
 * scaled by the energy level and a storage bar. Init is the only entry point and reads everything
 * from the global Models at call time, so a row stays unchanged until Init runs again.
 */
using drataVio.core;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class MoneyInfoItem : MonoBehaviour
    {
        
        public Text buildingName;
        public Text productionDisplay;
        public Slider storageDisplay;
        public Text storageText;
        public Text levelText;

        readonly Color white = new Color32(235, 235, 235, 255);
        /// <summary>
        /// A grey at half alpha, used for every text in the row while the building is still at
        /// level 0.
        /// </summary>
        readonly Color lightGrey = new Color32(157, 157, 157, 128);

        // Use this for initialization
        public void Init (Town.Building building) {

            Constants.Building con = building.GetCon();
            float production = 0;
            int storage = 0;
            int maxStorage = 0;
            int primaryEffect = 0;

            // Production buildings count only once built: a primaryEffect of 1000 at energy 0.5
            // shows 500, and the storage comes from that building's own wares. Storage buildings
            // show the town's total for their resource. Any other class leaves every figure at
            // zero.
            if (con.clazz == "production" && building.level > 0)
            {
                primaryEffect = building.primaryEffect;
                production = primaryEffect * Models.town.GetEnergyLevel();
                storage = Models.wares.buildings[building.type].wares;
                maxStorage = Models.wares.buildings[building.type].maxWares;
            }
            else if (con.clazz == "storage")
            {
                storage = Models.town.wares[con.resource];
                maxStorage = Models.town.maxWares[con.resource];
            }

            
            buildingName.text = building.GetName();

            levelText.text = (building.level > 0) ? building.level.ToString() : "-";

            // Zero production shows "-" instead of a number; this covers unbuilt buildings and
            // buildings that are not production buildings.
            productionDisplay.text = production > 0 ? Models.i18n.Get("outpost.resourceData.text", "prod", production.ToString("N0")) : "-";

            storageDisplay.SetActive(building.level > 0);
            storageDisplay.maxValue = maxStorage;
            storageDisplay.value = storage;

            storageText.text = building.level > 0 ? string.Format("{0} / {1}", storage.ToString("N0"), maxStorage.ToString("N0")) : "-";

            Color textColor = building.level > 0 ? white : lightGrey;
            storageText.color = textColor;
            productionDisplay.color = textColor;
            levelText.color = textColor;
            buildingName.color = textColor;
            
		}
    }
}
