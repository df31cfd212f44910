/*
 * Builds the grid of avatar items the user can pick and, on each refresh, shows only those
 * matching the current avatar's sex, marking which are owned and which are equipped. Init rebuilds
 * the whole grid, while Refresh only changes the visibility and state of the existing controllers.
 */
using System.Collections.Generic;
using System.Linq;
using drataVio.models;
using static drataVio.models.Constants;
using drataVio.core;
using UnityEngine;

namespace prefabs.profile
{
    // caixa de items disponiveis
    public class ItemBoxController : MonoBehaviour {
        public AvatarPageController pageController;
        public AvatarItemController avatarItemPrefab;

        public GameObject avatarItemContainer;

        private Dictionary<int, AvatarItemController> _items;

        private static readonly Dictionary<string, int> slotOrder = new Dictionary<string, int> {
            { "pants", 1 },
            { "shirt", 2 },
            { "vest", 3 },
            { "scarf", 4 },
            { "head", 5 },
            { "gloves", 6 },
            { "weapon", 7 }
        };

        /// <summary>
        /// Calling Init again destroys the previous controllers first, so repeated enables don't
        /// stack duplicates.
        /// </summary>
        public void Init() {
            if (_items != null) {
                foreach (AvatarItemController item in _items.Values) {
                    Destroy(item.gameObject);
                }
            }
            _items = new Dictionary<int, AvatarItemController>();
            // Avatar bodies are left out; an item is listed if it is buyable or its id is a key of
            // the user's avatarItems. Sorting is by sex, then slotOrder rank, then slotID, so
            // every listed slot must be a key of slotOrder or the lookup throws.
            var items = Models.con.avatarItems.Values.Where(v => v.slot != "avatar").Where(v => v.IsBuyable() || Models.user.avatarItems.ContainsKey(v.id)).OrderBy(v => v.sex).ThenBy(v => slotOrder[v.slot]).ThenBy(v => v.slotID);
            foreach (var item in items) {
                AvatarItemController itemController = avatarItemContainer.AddInstance(avatarItemPrefab);
                itemController.Init(pageController, item);
                _items.Add(item.id, itemController);
            }
        }

        public void Refresh(Dictionary<string, AvatarItem> actives) {
            string sex = actives["avatar"].sex;
            foreach (var itemController in _items.Values) {
                AvatarItem item = itemController.item;
                // esconder itens de sexos diferentes
                if (item.sex != sex) {
                    itemController.Hide();
                    continue;
                }
                // se não tem o item na lista nem price, esconder
                bool isOwn = Models.user.avatarItems.ContainsKey(item.id);
                // Items with a negative price appear only when the user owns them.
                if (item.price < 0 && !isOwn) {
                    itemController.Hide();
                    continue;
                }
                AvatarItem active;
                // Active means this exact id is the one equipped in its slot.
                bool isActive = actives.TryGetValue(item.slot, out active) && active.id == item.id;
                itemController.Show(isOwn, isActive);
            }
        }
    }
}
