/*
 * Keeps one cart row per equipable slot and updates all of them from the slot-to-item map the page
 * controller passes in.
 */
using System.Collections.Generic;
using drataVio.models;
using static drataVio.models.Constants;
using drataVio.core;
using UnityEngine;

namespace prefabs.profile
{
    public class CartItemListController : MonoBehaviour {
        public AvatarPageController pageController;
        public CartItemController cartItemPrefab;

        private Dictionary<string, CartItemController> _items = new Dictionary<string, CartItemController>();

        private static readonly string[] slotOrder = new[] { "pants", "shirt", "vest", "scarf", "head", "gloves", "weapon" };

        /// <summary>
        /// Each slot gets exactly one row, built once here and reused by every Refresh.
        /// </summary>
        void Awake() {
            foreach (string slot in slotOrder) {
                CartItemController item = gameObject.AddInstance<CartItemController>(cartItemPrefab);
                item.Init(pageController);
                _items.Add(slot, item);
            }
        }

        // renderiza os items no carrinho
        public void Refresh(Dictionary<string, AvatarItem> newItems) {
            // Slots missing from newItems pass null, which hides that row; keys outside slotOrder,
            // such as avatar, never get a row.
            foreach (var entry in _items) {
                AvatarItem newValue;
                newItems.TryGetValue(entry.Key, out newValue);
                entry.Value.SetItem(newValue);
            }
        }
    }
}
