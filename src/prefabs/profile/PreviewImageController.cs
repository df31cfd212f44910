/*
 * Composes a layered avatar preview from one Image per slot plus a hands layer tied to the body.
 * SetData compares the new slot map with the copy kept from the last call, repositions layers when
 * the sex changes, and only touches slots whose item was added, swapped or removed. Sprites are
 * assigned in handlers registered on ResourceHolder.LoadResourceEvent.
 */
using System.Collections.Generic;
using drataVio.core;
using static drataVio.models.Constants;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile
{
    public class PreviewImageController : MonoBehaviour {

        public Image avatar;
        public Image pants;
        public Image shirt;
        public Image vest;
        public Image scarf;
        public Image head;
        public Image hands;
        public Image gloves;
        public Image weapon;

        /// <summary>
        /// Maps slot name to its layer; hands is not in it, so the slot loop never hides or resets
        /// it.
        /// </summary>
        private Dictionary<string, Image> _preview;
        /// <summary>
        /// Snapshot of the last map passed to SetData, used to skip unchanged slots.
        /// </summary>
        private Dictionary<string, AvatarItem> _actives;

        void Awake() {
            _preview = new Dictionary<string, Image> {
                { "avatar", avatar },
                { "pants", pants },
                { "shirt", shirt },
                { "vest", vest },
                { "scarf", scarf },
                { "head", head },
                { "gloves", gloves },
                { "weapon", weapon }
            };
            _actives = new Dictionary<string, AvatarItem>();
        }

        public void SetData(Dictionary<string, AvatarItem> actives) {
            // Must run before _actives is replaced, since it compares against the previous
            // avatar's sex.
            AdjustBySex(actives["avatar"].sex);
            AvatarItem item;
            foreach (string slot in _preview.Keys) {
                if (actives.TryGetValue(slot, out item)) {
                    SetItem(item);
                } else {
                    ResetSlot(slot);
                }
            }
            // Hands follow the body: the sprite comes from avatarHandsNamed keyed by the avatar
            // item's id.
            ResourceHolder.LoadResourceEvent += delegate(ResourceHolder resources) {
                hands.sprite = resources.avatarHandsNamed[actives["avatar"].id];
            };
            // Copied after the loop so SetItem and ResetSlot still see the previous state; the
            // copy also keeps later edits to the caller's map out of the snapshot.
            _actives = new Dictionary<string, AvatarItem>(actives);
        }

        private void AdjustBySex(string sex) {
            AvatarItem previousAvatar;
            // se tem avatar e o sexo nao mudou, nao ajustar nada
            if (_actives.TryGetValue("avatar", out previousAvatar) && previousAvatar.sex == sex) {
                return;
            }
            // Any sex other than male uses the second layout.
            if (sex == "male") {
                pants.rectTransform.anchoredPosition = new Vector2(0, -438);
                shirt.rectTransform.anchoredPosition = new Vector2(0, -139);
                vest.rectTransform.anchoredPosition = new Vector2(72, -139);
                scarf.rectTransform.anchoredPosition = new Vector2(120, -139);
                head.rectTransform.anchoredPosition = new Vector2(106, 0);
                hands.rectTransform.anchoredPosition = new Vector2(0, -376);
                gloves.rectTransform.anchoredPosition = new Vector2(0, -371);
                weapon.rectTransform.anchoredPosition = new Vector2(0, -202);
            } else {
                pants.rectTransform.anchoredPosition = new Vector2(0, -439);
                shirt.rectTransform.anchoredPosition = new Vector2(0, -144);
                vest.rectTransform.anchoredPosition = new Vector2(54, -144);
                scarf.rectTransform.anchoredPosition = new Vector2(96, -128);
                head.rectTransform.anchoredPosition = new Vector2(77, 0);
                hands.rectTransform.anchoredPosition = new Vector2(0, -389);
                gloves.rectTransform.anchoredPosition = new Vector2(0, -389);
                weapon.rectTransform.anchoredPosition = new Vector2(0, -209);
            }

        }

        private void SetItem(AvatarItem item) {
            AvatarItem active;
            // If pants id 12 was shown last time and is passed again, nothing is registered; a
            // different id re-enables the layer and loads the new sprite.
            if (_actives.TryGetValue(item.slot, out active) && active.id == item.id) {
                return; // nao mudar se for o mesmo item
            }
            ResourceHolder.LoadResourceEvent += delegate(ResourceHolder resources) {
                Image image = _preview[item.slot];
                image.SetActive(true);
                image.sprite = resources.avatarItemsNamed[item.id];
                if (item.slot == "avatar") {
                    hands.sprite = resources.avatarHandsNamed[item.id];
                }
            };
        }

        private void ResetSlot(string slot) {
            // Work is skipped only if the slot was absent last time and its layer is already
            // hidden; otherwise the layer is cleared and hidden.
            if (!_actives.ContainsKey(slot) && !_preview[slot].gameObject.activeSelf) {
                return; // se não tem no active e nao esta visível, nao faz nada
            }
            Image image = _preview[slot];
            image.sprite = null;
            image.SetActive(false);
        }
    }
}
