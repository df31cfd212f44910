using System.Collections.Generic;
using System.Linq;
using drataVio.models;
using static drataVio.models.Constants;
using drataVio.core;
using UnityEngine;

namespace prefabs.profile
{
    /// <summary>
    /// Lists the base "avatar" items to change to. Picking one hands a new outfit back to the page:
    /// every worn item is carried over, or swapped for its counterpart when the sex changes.
    /// </summary>
    public class AvatarChangeController : MonoBehaviour {
        public AvatarPageController pageController;
        public AvatarItemController avatarItemPrefab;
        public GameObject avatarItemContainer;

        private List<AvatarItemController> _avatars;
        private Dictionary<string, AvatarItem> _actives;

        // slots que nunca ficam vazios, além do avatar
        private static readonly string[] REQUIRED_SLOTS = { "pants", "shirt" };

        public void SetData(Dictionary<string, AvatarItem> actives) {
            _actives = actives;
            if (_avatars == null) {
                _avatars = new List<AvatarItemController>();
                foreach (var item in Models.con.avatarItems.Values.Where(v => v.slot == "avatar").OrderBy(v => v.sex).ThenBy(v => v.slotID)) {
                    AvatarItemController itemController = avatarItemContainer.AddInstance(avatarItemPrefab);
                    itemController.Init(pageController, item);
                    _avatars.Add(itemController);
                }
            }
            foreach (var itemController in _avatars) {
                AvatarItem item = itemController.item;
                bool isOwn = Models.user.avatarItems.ContainsKey(item.id);
                // Same rule as the item box: not buyable and not owned stays hidden.
                if (!isOwn && (item.price < 0 || !item.IsBuyable())) {
                    itemController.Hide();
                } else {
                    itemController.Show(isOwn, item.id == actives["avatar"].id);
                }
            }
        }

        public void SelectAvatar(AvatarItem avatar) {
            var newActives = new Dictionary<string, AvatarItem>();
            foreach (var active in _actives.Values.Where(v => v.slot != "avatar")) {
                AvatarItem item = active.sex == avatar.sex ? active : FindCounterpart(active, avatar.sex);
                if (item != null) {
                    newActives[item.slot] = item;
                }
            }
            newActives["avatar"] = avatar;
            pageController.ChangeAvatar(newActives);
        }

        /// <summary>
        /// The item of the other sex with the same slot and slotID; for pants and shirt, failing
        /// that, the first owned (else first) item of that slot.
        /// </summary>
        private static AvatarItem FindCounterpart(AvatarItem item, string sex) {
            var candidates = Models.con.avatarItems.Values.Where(v => v.sex == sex && v.slot == item.slot)
                .OrderByDescending(v => Models.user.avatarItems.ContainsKey(v.id)).ThenBy(v => v.slotID).ToList();
            return candidates.FirstOrDefault(v => v.slotID == item.slotID)
                ?? (REQUIRED_SLOTS.Contains(item.slot) ? candidates.FirstOrDefault() : null);
        }
    }
}
