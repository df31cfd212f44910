/*
 * Shop entry for one town decoration. Init stores the decoration and draws it, and while enabled
 * each town or user change redraws it. Refresh shows an activate or deactivate toggle for owned
 * decorations, and a buy button with its money or coin price otherwise. OnClick forwards to
 * whichever button is visible. Each button handler runs the matching action or asks to confirm a
 * coin purchase.
 */
using scene;
using drataVio.core;
using drataVio.models;
using drataVio.models.types;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.actions;
using scene.audio;
using TownDecoration = drataVio.models.Constants.TownDecoration;
using Color = UnityEngine.Color;

namespace prefabs
{
    public class DecorationItem : MonoBehaviour
    {
        public Text titleText;
        public Image image;
        public GameObject costsContainer;
        public UpgradeResource money;
        public UpgradeButton2 btnUpgrade;
        public Button btnActivate;
        public Image btnActivateImage;
        public Text btnActivateText;

        private TownDecoration _item;
        /// <summary>
        /// Keeps Refresh from running before Init has set _item, since change events can arrive
        /// while enabled but uninitialized.
        /// </summary>
        private bool _init;

        /// <summary>
        /// Colors follow the action the button offers: green to activate, red to deactivate.
        /// </summary>
        private static readonly Color _activeColor = new Color32(0, 170, 61, 0xFF);
        private static readonly Color _nonactiveColor = new Color32(195, 95, 95, 0xFF);

        public void Init(TownDecoration item)
        {
            _item = item;
            _init = true;
            Refresh();
        }

        private void OnEnable()
        {
            Town.Changed += OnTownChanged;
            User.Changed += OnUserChanged;
        }

        private void OnDisable()
        {
            Town.Changed -= OnTownChanged;
            User.Changed -= OnUserChanged;
        }

        private void OnTownChanged(object sender, ChangedArgs<Town> e)
        {
            Refresh();
        }

        private void OnUserChanged(object sender, ChangedArgs<User> e)
        {
            Refresh();
        }

        private void Refresh()
        {
            if (!_init)
            {
                return;
            }

            titleText.text = _item.GetName();

            // The sprite is looked up by decoration id when the resource load event delivers the
            // holder.
            ResourceHolder.LoadResourceEvent += delegate(ResourceHolder resources)
            {
                image.sprite = resources.decorationImagesNamed[_item.id];
            };

            // money info
            costsContainer.SetActive(false);

            // Buy Button
            bool active;
            // An inventory entry means the decoration is owned, and its bool says whether it is
            // active. For example, true shows the red deactivate button.
            if (Models.user.townDecorationInventory.TryGetValue(_item.id, out active))
            {
                btnUpgrade.SetActive(false);
                btnActivate.SetActive(true);
                btnActivateImage.color = active ? _nonactiveColor : _activeColor;
                btnActivateText.text = Models.i18n.Get(
                    active ? "deactivateTownDecoration" :  "activateTownDecoration");
            }
            else
            {
                btnUpgrade.SetActive(true);
                btnActivate.SetActive(false);
                int coins = 0;

                // Money-priced items show their cost, and need coins only for money the town
                // lacks: GetCoinsForCost gets a Ware holding only the price as money. Items priced
                // in other currencies cost their full price in coins.
                if (_item.currency == "money")
                {
                    costsContainer.SetActive(true);
                    money.SetValues(_item.price, Models.town.wares.money);
                    coins = BuyAndStart.GetCoinsForCost(new Ware(_item.price, 0, 0, 0, 0));
                }
                else
                {
                    coins = _item.price;
                }

                // Zero coins means the money alone covers the price; otherwise the label shows the
                // coin amount.
                if (coins == 0)
                {
                    btnUpgrade.SetLabel(Models.i18n.Get("buyTownDecoration"));
                    btnUpgrade.SetStyle(UpgradeButton2.Style.DEFAULT);
                }
                else
                {
                    btnUpgrade.SetLabel(Models.i18n.Get("buyAndStartTownDecoration", "num", coins.ToString("N0")));
                    btnUpgrade.SetStyle(UpgradeButton2.Style.COINS);
                }
            }
        }

        /// <summary>
        /// Triggers the currently active button.
        /// </summary>
        public void OnClick()
        {
            // Chooses by which button is shown, which Refresh sets according to ownership.
            if (btnUpgrade.gameObject.activeSelf)
            {
                OnUpgradeButtonClick();
            }
            else
            {
                OnActivateButtonClick();
            }
        }

        /// <summary>
        /// Re-checks ownership at click time, then deactivates an active decoration or activates an
        /// inactive one, with the button bound to the action.
        /// </summary>
        public void OnActivateButtonClick()
        {
            if (!btnActivate.interactable || !btnActivate.gameObject.activeSelf)
            {
                return;
            }

            bool active;
            if (Models.user.townDecorationInventory.TryGetValue(_item.id, out active))
            {
                Sound.BUTTON.Play();

                if (active)
                {
                    new DeactivateTownDecoration(_item.id).SetButton(btnActivate).Run();
                }
                else
                {
                    new ActivateTownDecoration(_item.id).SetButton(btnActivate).Run();
                }
            }
        }

        public void OnUpgradeButtonClick()
        {
            if (!btnUpgrade.interactable || !btnUpgrade.gameObject.activeSelf)
            {
                return;
            }

            // Owned decorations cannot be bought again.
            if (Models.user.townDecorationInventory.ContainsKey(_item.id))
            {
                return;
            }

            Sound.BUTTON.Play();

            // Mirrors the pricing in Refresh. Money items ask for confirmation only when money is
            // short; coin items always ask for confirmation of the full price.
            if (_item.currency == "money")
            {
                int coins = BuyAndStart.GetCoinsForCost(new Ware(_item.price, 0, 0, 0, 0));

                if (coins > 0)
                {
                    Dialog.ConfirmBuy<DefaultResult>(coins, new BuyAndStartTownDecoration(_item.id, coins),
                        null, null);
                }
                else
                {
                    new BuyTownDecoration(_item.id).SetButton(btnUpgrade).Run();
                }
            }
            else
            {
                Dialog.ConfirmBuy<DefaultResult>(_item.price, new BuyTownDecoration(_item.id),
                    null, null);
            }
        }
    }
}
