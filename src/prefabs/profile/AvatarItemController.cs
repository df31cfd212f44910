using drataVio.models;
using static drataVio.models.Constants;
using drataVio.core;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile
{
    /// <summary>
    /// One item in the avatar editor: its icon, price, and whether it is owned and worn. A click
    /// selects it: base "avatar" items in the avatar change, all others in the outfit.
    /// </summary>
    public class AvatarItemController : MonoBehaviour {
        public Image icon;
        public GameObject priceBox;
        public Text price;
        public GameObject ownedIndicator;
        public GameObject activeIndicator;

        private AvatarPageController _pageController;

        public AvatarItem item { get; private set; }

        public void Init(AvatarPageController pageController, AvatarItem item) {
            _pageController = pageController;
            this.item = item;
            _pageController.iconHolder.LoadResourceEvent += delegate(AvatarIconHolder resources) {
                Sprite sprite;
                if (resources.avatarIconsNamed.TryGetValue(item.id, out sprite)) {
                    icon.sprite = sprite;
                }
            };
        }

        public void Hide() {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The price shows only for items the user must still pay for.
        /// </summary>
        public void Show(bool isOwn, bool isActive) {
            int userPrice = item.GetUserPrice();
            priceBox.SetActive(!isOwn && userPrice > 0);
            price.text = userPrice.ToString("N0");
            ownedIndicator.SetActive(isOwn);
            activeIndicator.SetActive(isActive);
            gameObject.SetActive(true);
        }

        public void OnClick() {
            if (item.slot == "avatar") {
                _pageController.avatarChange.SelectAvatar(item);
            } else {
                _pageController.SelectItem(item);
            }
        }
    }
}
