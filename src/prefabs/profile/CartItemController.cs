/*
 * One cart row: shows an avatar item's icon and user price, and its remove click goes back to the
 * page controller, which toggles the item off. Only SetItem changes the row's content or
 * visibility.
 */
using drataVio.models;
using static drataVio.models.Constants;
using drataVio.core;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile
{
    public class CartItemController : MonoBehaviour {
        public Image icon;
        public Text coinValue;
        public Image coinIcon;

        private AvatarPageController _pageController;
        private AvatarItem _item;

        /// <summary>
        /// Clearing _item means the next SetItem with any non-null item always renders.
        /// </summary>
        public void Init(AvatarPageController pageController) {
            _pageController = pageController;
            _item = null;
        }

        // true se mudou para renderizacao
        public bool SetItem(AvatarItem item) {
            if (item == null) {
                // Already empty: nothing changes and the object keeps whatever active state it
                // had.
                if (_item == null) return false;
                _item = null;
                gameObject.SetActive(false);
                return true;
            }
            if (_item != null && _item.id == item.id) {
                return false;
            }
            _item = item;
            // The handler looks up the icon by item id in avatarIconsNamed; an id without an entry
            // leaves the previous sprite in place.
            _pageController.iconHolder.LoadResourceEvent += delegate(AvatarIconHolder resources) {
                Sprite sprite;
                if (resources.avatarIconsNamed.TryGetValue(item.id, out sprite)) {
                    icon.sprite = sprite;
                }
            };
            int coins = item.GetUserPrice();
            if (coins > 0) {
                coinIcon.SetActive(true);
                coinValue.SetActive(true);
                coinValue.text = coins.ToString("N0");
            } else {
                coinIcon.SetActive(false);
                coinValue.SetActive(false);
            }
            gameObject.SetActive(true);
            return true;
        }

        public void OnRemove() {
            _pageController.DeactivateItem(_item);
        }
    }
}
