using System;
using drataVio.models;
using prefabs;
using UnityEngine;
using UnityEngine.UI;

namespace battle
{
    /// <summary>
    /// Page that puts a squad on one slot: the player picks one of the offered unit types and an
    /// amount, and the owning controller gets both through its submit handler. An amount of 0
    /// empties the slot.
    /// </summary>
    public abstract class BattleUnitPage : Page
    {
        public delegate void SubmitDelegate(PositionController position, string unitType, int unitNumber);

        /// <summary>
        /// One child per unit type, named by the type, with a Button and an Image.
        /// </summary>
        public Transform unitContainer;
        public Slider sliderNum;
        public InputField inputNum;

        private static readonly Color selectedColor = new Color32(255, 255, 255, 255);
        private static readonly Color unselectedColor = new Color32(255, 255, 255, 96);

        private PositionController _position;
        private SubmitDelegate _submit;
        private string _type;

        private void Awake()
        {
            foreach (Transform child in unitContainer)
            {
                var unitType = child.name;
                child.GetComponent<Button>().onClick.AddListener(() => SelectType(unitType));
            }
        }

        /// <summary>
        /// Offers the unlocked units that no other slot holds, plus the slot's own unit, which is
        /// selected. The amount goes up to the free units plus the slot's own.
        /// </summary>
        protected void SetData(Constants.Unit[] units, Func<string, bool> isTypeAssigned, PositionController position, int maxUnits, SubmitDelegate submit)
        {
            _position = position;
            _submit = submit;
            var current = position.unitModel;
            _type = current == null ? null : current.type;

            foreach (var unit in units)
            {
                var offered = unit.type == _type || unit.IsUnlocked() && !isTypeAssigned(unit.type);
                unitContainer.Find(unit.type).gameObject.SetActive(offered);
                if (offered && _type == null)
                    _type = unit.type;
            }
            SelectType(_type);

            sliderNum.minValue = 0;
            sliderNum.maxValue = maxUnits + (current == null ? 0 : current.amount);
            sliderNum.value = current == null ? sliderNum.maxValue : current.amount;
            inputNum.text = ((int)sliderNum.value).ToString();
        }

        private void SelectType(string unitType)
        {
            _type = unitType;
            foreach (Transform child in unitContainer)
                child.GetComponent<Image>().color = child.name == _type ? selectedColor : unselectedColor;
        }

        public void OnSliderChanged()
        {
            inputNum.text = ((int)sliderNum.value).ToString();
        }

        /// <summary>
        /// Text that is not a number keeps the slider's value; the slider keeps it within range.
        /// </summary>
        public void OnInputValueChanged()
        {
            int number;
            if (int.TryParse(inputNum.text, out number))
                sliderNum.value = number;
        }

        public void OnSubmitClick()
        {
            _submit(_position, _type, (int)sliderNum.value);
            Close();
        }
    }
}
