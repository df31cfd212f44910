using System.Collections.Generic;
using System.Linq;
using drataVio.models;
using static drataVio.models.Constants;
using drataVio.core;
using drataVio.core.actions;
using drataVio.tutorial;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile
{
    /// <summary>
    /// Avatar editor page. It keeps a working outfit (_actives) apart from what the user owns, and
    /// previews, prices and saves the difference.
    /// </summary>
    public class AvatarPageController : MonoBehaviour, IProfilePage
    {
        public PreviewImageController previewImage;
        public GameObject buttonBackToProfile;
        public GameObject buttonBackToBuild;

        public Text userCoins;

        public GameObject avatarChangeContainer;
        public GameObject avatarBuildContainer;

        public AvatarChangeController avatarChange;
        public AvatarIconHolder iconHolder;
        public ItemBoxController itemBox;
        public CartItemListController cartItemList;

        public GameObject itemDetailBox;
        public GameObject priceBox;
        public Text itemTitle;
        public Text itemPrice;

        public UpgradeButton2 buyAndSaveButton;
        public Button resetButton;

        public ProfilePagesController _parent;

        // não é espelhamento do user
        private Dictionary<string, AvatarItem> _actives = new Dictionary<string, AvatarItem>();
        // avatar do user
        private AvatarItem _originalAvatar;
        // mapa de slot -> avatarItem
        private Dictionary<string, AvatarItem> _originals;
        // avatarItems do male do user
        private Dictionary<string, AvatarItem> _maleOriginals;
        // avatarItems do female do user
        private Dictionary<string, AvatarItem> _femaleOriginals;

        // slots que nunca ficam vazios: avatar, shirt e pants
        private static readonly HashSet<string> NOT_REMOVEABLE_SLOTS = new HashSet<string> { "avatar", "shirt", "pants" };
        // ordem pra comparar os 'actives'
        private static readonly string[] slots = new string[] { "pants", "shirt", "vest", "scarf", "head", "gloves", "weapon" };

        void OnEnable() {
            itemBox.Init();
        }

        /// <summary>
        /// Rebuilds the owned outfit for both sexes from the user model. It expects exactly one
        /// owned item per slot, including "avatar". A second item in a slot makes Add throw, and a
        /// missing avatar makes the lookup below throw.
        /// </summary>
        public void RefreshUser() {
            UiController.overlay.AddTutorialStep(Tutorial.AvatarStep()).Show();
            userCoins.text = Models.user.coin.ToString("N0");

            // todos os items do user
            var userItems = new Dictionary<string, AvatarItem>();
            foreach (int id in Models.user.avatarItems.Where(e => e.Value).Select(e => e.Key)) {
                AvatarItem item = Models.con.avatarItems[id];
                userItems.Add(item.slot, item);
            }
            // os candidatos ao opósto dos items do user
            var userCandidates = new Dictionary<string, AvatarItem>();
            foreach (AvatarItem item in userItems.Values) {
                AvatarItem candidate = findUserCandidate(item);
                if (candidate == null) continue;
                userCandidates.Add(candidate.slot, candidate);
            }
            _originalAvatar = userItems["avatar"];
            if (userItems["avatar"].sex == "male") {
                _maleOriginals = userItems;
                _femaleOriginals = userCandidates;
            } else {
                _maleOriginals = userCandidates;
                _femaleOriginals = userItems;
            }
            // Only seed the working outfit on the first load, so unsaved picks survive later user
            // refreshes.
            if (_actives.Count == 0) {
                _actives = new Dictionary<string, AvatarItem>(userItems);
            }
            Refresh();
        }

        // refrescando os paineis
        private void Refresh(AvatarItem itemToShow = null) {
            // The baseline follows the sex of the working avatar, not the saved one. After a sex
            // change, the cart and buttons compare against the candidate set.
            if (_actives["avatar"].sex == "male") {
                _originals = _maleOriginals;
            } else {
                _originals = _femaleOriginals;
            }
            // mostrar os items difiernetes do _originals
            cartItemList.Refresh(_actives.Except(_originals).ToDictionary(e => e.Key, e => e.Value));
            // refletir os actives na lista de possibilidades
            itemBox.Refresh(_actives);
            // detalhes do item escolhido
            ShowItemDetails(itemToShow);
            // butoes com preco
            RefreshButtons();
            // imagens de preview
            previewImage.SetData(_actives);
        }

        /// <summary>
        /// Looks through every item id in the user's map, including entries whose value is false.
        /// An item with the same slot and slotID wins at once. Otherwise the first opposite-sex
        /// item in that slot is used, or null if there is none.
        /// </summary>
        private AvatarItem findUserCandidate(AvatarItem item) {
            List<AvatarItem> wrongSexItems = new List<AvatarItem>();
            foreach (int id in Models.user.avatarItems.Keys) {
                var candidate = Models.con.avatarItems[id];
                if (candidate.sex == item.sex || candidate.slot != item.slot) continue; // precisa ter o outro sexo e o mesmo slot
                if (candidate.slotID == item.slotID) { // a primeira é a melhor: outro sexo, mesmo slot e mesmo slotID/imagem
                    return candidate;
                }
                wrongSexItems.Add(candidate);
            }
            return wrongSexItems.FirstOrDefault();
        }

        // no cliente, selecionar o item no viewport
        public void SelectItem(AvatarItem item) {
            AvatarItem currentItem;
            // se o item de mesmo slot no _actives for o mesmo, toggle: remover
            if (_actives.TryGetValue(item.slot, out currentItem) && currentItem.id == item.id) {
                if (NOT_REMOVEABLE_SLOTS.Contains(item.slot)) {
                    // avatar volta para o original; without one (the other sex's) the item stays
                    _actives[item.slot] = _originals.ContainsKey(item.slot) ? _originals[item.slot] : item;
                } else {
                    _actives.Remove(item.slot);
                }
            // senao adiciona (trocando o item do mesmo slot, se for o caso)
            } else {
                _actives[item.slot] = item;
                // Only a newly chosen item opens the detail box. Toggling off closes it through
                // the plain Refresh below.
                Refresh(item);
                return;
            }
            Refresh();
        }

        // no cliente, deselecionar o item do carrinho
        public void DeactivateItem(AvatarItem item) {
            SelectItem(item);
        }

        /// <summary>
        /// Compares the clothing slots by id, with a missing slot counted as 0. The avatar slot is
        /// left out on purpose and is checked on its own in RefreshButtons.
        /// </summary>
        private static bool EqualItems(Dictionary<string, AvatarItem> items1, Dictionary<string, AvatarItem> items2) {
            foreach (string slot in slots) {
                AvatarItem item1, item2;
                items1.TryGetValue(slot, out item1);
                items2.TryGetValue(slot, out item2);
                int id1 = item1 == null ? 0 : item1.id;
                int id2 = item2 == null ? 0 : item2.id;
                if (id1 != id2) return false;
            }
            return true;
        }

        // no cliente, refrescar os botoes de compra e save
        private void RefreshButtons() {
            // A change of avatar alone enables Save but not Reset, because Reset keeps the current
            // avatar.
            bool isDifferentAvatar = _actives["avatar"].id != _originalAvatar.id;
            bool isDifferentItems = !EqualItems(_actives, _originals);
            buyAndSaveButton.SetActive(isDifferentAvatar || isDifferentItems);
            resetButton.SetActive(isDifferentItems);
            if (!isDifferentAvatar && !isDifferentItems) return;
            // With no new paid items the label is a plain "save". Otherwise it shows the total,
            // for example items priced 120 and 50 plus owned ones at 0 give 170.
            int cartCoins = GetCartCoins();
            if (cartCoins > 0) {
                buyAndSaveButton.SetStyle(UpgradeButton2.Style.COINS);
                buyAndSaveButton.SetLabel(Models.i18n.Get("avatar.buyAndSave2", "price", cartCoins.ToString("N0")));
            } else {
                buyAndSaveButton.SetStyle(UpgradeButton2.Style.DEFAULT);
                buyAndSaveButton.SetLabel(Models.i18n.Get("save"));
            }
        }

        private void ShowItemDetails(AvatarItem item) {
            if (item == null) {
                itemDetailBox.SetActive(false);
                return;
            }
            
            itemDetailBox.SetActive(true);
            itemTitle.text = item.name;
            int userPrice = item.GetUserPrice();
            if (userPrice > 0) {
                priceBox.SetActive(true);
                itemPrice.text = userPrice.ToString("N0");
            } else {
                priceBox.SetActive(false);
            }
        }

        // no cliente, remover tudo que nao esta no setup original
        public void ResetItems() {
            AvatarItem currentAvatar = _actives["avatar"];
            _actives = new Dictionary<string, AvatarItem>(_originals);
            _actives["avatar"] = currentAvatar;
            Refresh();
        }

        // no cliente clicar no buyAndSave: finaliza a compra
        public void OnBuyAndSaveClicked() {
            // Sends every active id, owned or not, as the full outfit to store.
            List<int> actions = _actives.Select(e => e.Value.id).ToList();
            int cartCoins = GetCartCoins();
            // The free path runs at once and copies the new image into the cached group member
            // entry. The paid path waits for the buy confirmation dialog.
            if (cartCoins == 0) {
                new SetAvatarItems(actions, cartCoins).Run(result => {
                    if (Models.user.hasGroup) {
                        Models.group.members[Models.user.userID].image = Models.user.image;
                    }
                });
            } else {
                Dialog.ConfirmBuy(cartCoins, new SetAvatarItems(actions, cartCoins));
            }
        }

        // no cliente, contar quanto vai custar o carrinho todo
        private int GetCartCoins() {
            // Sums GetUserPrice over the whole outfit. Whatever it returns for owned items is
            // counted as well.
            return _actives.Values.Sum(v => v.GetUserPrice());
        }

        public void ShowAvatarChange() {
            avatarBuildContainer.SetActive(false);
            buttonBackToProfile.SetActive(false);
            avatarChangeContainer.SetActive(true);
            buttonBackToBuild.SetActive(true);

            avatarChange.SetData(_actives);
        }

        public void ShowAvatarBuild() {
            avatarChangeContainer.SetActive(false);
            buttonBackToBuild.SetActive(false);
            avatarBuildContainer.SetActive(true);
            buttonBackToProfile.SetActive(true);
        }

        // carrinho novo, com avatar podendo ser trocado!
        public void ChangeAvatar(Dictionary<string, AvatarItem> newActives) {
            ShowAvatarBuild();
            _actives = newActives;
            Refresh();
        }

        public void RefreshGroup() {
            // do nothing
        }

        public void BackToProfile() {
            _parent.ShowProfile();
        }
    }
}
