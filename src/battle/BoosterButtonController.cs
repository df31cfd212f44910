using System;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace battle
{
    /// <summary>
    /// Button of one booster: shows its icon and the charges the user owns, and toggles the booster
    /// on and off. A booster without charges is bought first.
    /// </summary>
    public class BoosterButtonController : MonoBehaviour
    {
        public delegate void ChangedDelegate();

        /// <summary>
        /// Fired whenever a booster button is switched on or off.
        /// </summary>
        public static event ChangedDelegate Changed;

        public Button button;
        public Image icon;
        public Text charges;

        private static readonly Color activeColor = new Color32(255, 255, 255, 255);
        private static readonly Color inactiveColor = new Color32(255, 255, 255, 96);

        private Constants.BoosterItem _item;

        public bool active { get; private set; }

        public string type
        {
            get { return _item.type; }
        }

        private void OnEnable()
        {
            ChangeEventSource<User>.Changed += OnUserChanged;
            button.onClick.AddListener(OnClick);
        }

        private void OnDisable()
        {
            ChangeEventSource<User>.Changed -= OnUserChanged;
            button.onClick.RemoveListener(OnClick);
        }

        private void OnUserChanged(object sender, ChangedArgs<User> e)
        {
            if (_item != null)
                UpdateView();
        }

        public void SetData(Constants.BoosterItem item, bool isActive)
        {
            _item = item;
            active = isActive;
            UpdateView();
        }

        private int GetCharges()
        {
            int ownedCharges;
            return Models.user.boosterItems.TryGetValue(_item.type, out ownedCharges) ? ownedCharges : 0;
        }

        private void UpdateView()
        {
            icon.sprite = _item.icon;
            icon.color = active ? activeColor : inactiveColor;
            charges.text = GetCharges().ToString();
        }

        /// <summary>
        /// An active booster is switched off. An inactive one is switched on while the user owns
        /// charges of it; otherwise its charges are offered for the item's coins.
        /// </summary>
        public void OnClick()
        {
            if (!active && GetCharges() <= 0)
            {
                Dialog.ConfirmBuy<DefaultResult>(_item.coin, new BuyBoosterItem(_item.type, _item.charges),
                    _item.title, _item.description);
                return;
            }

            active = !active;
            UpdateView();
            if (Changed != null)
                Changed();
        }
    }
}
