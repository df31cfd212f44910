/*
 * Shows one unit in the training screen. On enable it reads the unit's config for type, so type
 * must be set first, and it draws the title, icon and current skin image, then dims and explains a
 * locked unit. Refresh writes the bonuses of a training and colours those that differ from the
 * town's stored training. Clicking an unlocked unit hands it to the parent Training.
 */
using drataVio.core;
using drataVio.models;
using static drataVio.models.Constants;
using static drataVio.models.Town;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
    public class TrainingUnit : MonoBehaviour {
        private static readonly Color _dirtyColor = new Color32(0x00, 0xAA, 0x3D, 0xFF);
        private static readonly Color _defaultColor = new Color32(0xEB, 0xEB, 0xEB, 0xFF);

        public Training parent;
        public CanvasGroup unit;
        public GameObject locked;
        public Text unlockHint;
        public Text title;
        public Image icon;
        public Image image;
        public Text powerBonus;
        public Text healthBonus;
        public Text medEvacBonus;
        public string type;

        public void SetUnitType(string unitType)
        {
            type = unitType;
        }

        private void OnEnable() {
            Unit unit = Models.con.units[type];
            title.text = unit.GetTitle();
            icon.sprite = unit.typeIcon;
            UnitSkin skin = Models.con.unitSkins[Models.user.currentUnitSkin];
            // The image is assigned inside the callback, whenever GetSkinnedImage supplies it.
            unit.GetSkinnedImage(skin,unitImage => image.sprite = unitImage);

            bool isUnlocked = unit.IsUnlocked();
            locked.SetActive(!isUnlocked);
            if (!isUnlocked) {
                unlockHint.text = Models.i18n.Get("training.unlockHint", new object[] {
                    "building", Models.i18n.Get("building.main.name").Color("#01ADEF"),
                    "level", unit.mainLevel.ToString("N0").Color("#00AA3D")
                });
            }

            // this.unit is the CanvasGroup field, not the local Unit; locked units drop to 20%
            // opacity.
            this.unit.alpha = isUnlocked ? 1.0f : 0.2f;
        }

        public void Refresh(UnitTraining currentTraining) {
            SetBonuses(currentTraining);
            SetDirtyStates(currentTraining);
        }

        private void SetBonuses(UnitTraining training) {
            // Positive values show as, for example, +15%; zero or negative values show as --.
            powerBonus.text = training.power > 0 ? "+" + training.power.ToString("N0") + "%" : "--";
            healthBonus.text = training.health > 0 ? "+" + training.health.ToString("N0") + "%" : "--";
            medEvacBonus.text = training.medEvac > 0 ? "+" + training.medEvac.ToString("N0") + "%" : "--";
        }

        /// <summary>
        /// A value that differs from the town's saved training for this type is marked in the green
        /// dirty colour; equal values use the default grey.
        /// </summary>
        private void SetDirtyStates(UnitTraining currentTraining) {
            UnitTraining training = Models.town.training[type];

            powerBonus.color = training.power == currentTraining.power ? _defaultColor : _dirtyColor;
            healthBonus.color = training.health == currentTraining.health ? _defaultColor : _dirtyColor;
            medEvacBonus.color = training.medEvac == currentTraining.medEvac ? _defaultColor : _dirtyColor;
        }

        public void OnClick() {
            if ((parent == null) || !Models.con.units[type].IsUnlocked()) return;
            Sound.BUTTON.Play();
            parent.ActivateUnit(this);
        }
    }
}
