// The Game scene's account pages: the menu, the settings with the device list, the support forms, the
// windows of the name prompt, login, pin, credentials, a blocked user and an update, and the profile window.
using System.Linq;
using drataVio.models;
using drataVio.models.types;
using prefabs;
using prefabs.profile;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
	public static partial class Scenes {
		/// <summary>The tags the menu's buttons open, as the inspector passes them to OnContentButtonClick.</summary>
		static readonly string[] menuContent = { "settings", "support", "supportLB", "quests", "rankings", "hof", "groupHof", "friends", "playerSearch", "nextList", "moneyOverview" };
		/// <summary>
		/// These are the sites passed to OpenExternalSite; each gets one button named after the
		/// site.
		/// </summary>
		static readonly string[] externalSites = { "facebook", "twitter", "youtube", "help", "gamePage" };
		/// <summary>The languages of App.GetLocale, in the order of the saved languageIndex.</summary>
		static readonly string[] languages = { "en", "de", "fr", "it", "pt", "ru", "es", "tr", "pl" };

		/// <summary>
		/// Runs each account builder once. AccountNamePrompt creates no window: it finds an
		/// existing NameOrLogin under the overlay, so the overlay's fullscreen window must exist by
		/// the time it runs.
		/// </summary>
		static partial void AccountPages() {
			AccountMenu();
			AccountSettings();
			AccountSupport();
			AccountWindows();
			AccountProfile();
			AccountNamePrompt();
		}

		// ---- The menu: a button a page it opens, the profile, the achievements, the outside sites, imprint, terms, logout.

		static void AccountMenu() {
			var menu = Page<MenuPage>("menu", m => m.gameController = game);
			foreach (var tag in menuContent)
				Click(Add<Button>(menu.gameObject, tag), () => menu.OnContentButtonClick(tag));
			Click(Add<Button>(menu.gameObject, "Profile"), menu.ShowProfilePage);
			Click(Add<Button>(menu.gameObject, "Achievements"), menu.ShowAchievementPage);
			foreach (var site in externalSites)
				Click(Add<Button>(menu.gameObject, site), () => menu.OpenExternalSite(site));
			Click(Add<Button>(menu.gameObject, "Imprint"), menu.OnShowImprintClick);
			Click(Add<Button>(menu.gameObject, "Legal"), menu.OnShowLegalClick);
			Click(Add<Button>(menu.gameObject, "Logout"), menu.OnLogoutButtonClick);
			// The ContentController sits on the parent of the scene's window. The HUD's Menu
			// button asks it for the window tagged "menu", which is the page built at the top of
			// this method.
			var content = window.transform.parent.GetComponent<ContentController>();
			Click(Add<Button>(hud.main, "Menu"), () => content.ShowWindow("menu"));
		}

		// ---- The settings: an entry a setting, the language, the linked accounts, reset and delete; the device list.

		static void AccountSettings() {
			// The device manager, and its scroller of DeviceEntry rows, are nested under the
			// settings page. The device list part below reaches them through
			// settings.deviceManager.
			var settings = Page<SettingsPage>("settings", s => s.deviceManager = Add<DeviceManager>(s.gameObject, "DeviceManager", "Untagged", false,
				d => d.deviceScroller = Scroller<DeviceScroller, DeviceEntry>(d.gameObject)));
			// Each key of Settings.instance gets one entry named after it. The push messages key
			// gets the PushSettingsEntity kind; every other key gets the plain SettingsEntity.
			foreach (var name in Settings.instance.Keys) {
				var entity = name == Settings.PUSH_MESSAGES.ToString()
					? Add<PushSettingsEntity>(settings.gameObject, name, "Untagged", true, e => e.settingName = name)
					: Add<SettingsEntity>(settings.gameObject, name, "Untagged", true, e => e.settingName = name);
				// Both kinds are wired the same way: a click on the entry's buttonImage calls its
				// OnButtonClicked.
				Click(ButtonOn(entity.buttonImage), entity.OnButtonClicked);
			}
			Add<LanguageSettingsEntity>(settings.gameObject, "Language", "Untagged", true, l => l.languageOptions = AccountListBox(l.gameObject,
				languages.Select((language, i) => new ListBox.Option { value = i, label = language, sprite = Sprite(language) }).ToArray()));
			var play = Add<PlayAccountSettingEntity>(settings.gameObject, "PlayAccount");
			// The play account entry is the only one here wired through its button's transform
			// instead of a buttonImage.
			Click(ButtonOn(play.button.transform), play.OnButtonClicked);
			var web = Add<WebAccountSettingEntity>(settings.gameObject, "WebAccount");
			Click(ButtonOn(web.buttonImage), web.OnButtonClicked);
			var facebook = Add<FacebookSettingEntity>(settings.gameObject, "Facebook");
			Click(ButtonOn(facebook.buttonImage), facebook.OnButtonClicked);
			var reset = Add<ResetAccountSettingEntity>(settings.gameObject, "ResetAccount");
			Click(ButtonOn(reset.buttonImage), reset.OnButtonClicked);
			var delete = Add<DeleteAccountSettingEntity>(settings.gameObject, "DeleteAccount");
			Click(ButtonOn(delete.buttonImage), delete.OnButtonClicked);

			var devices = settings.deviceManager;
			Click(Add<Button>(settings.gameObject, "Devices"), devices.Toggle);
			// The row is the template the scroller's InfiniteScroll holds as itemBase. The edit,
			// save, cancel and delete clicks are wired on it.
			var row = devices.deviceScroller.GetComponent<InfiniteScroll>().itemBase.GetComponent<DeviceEntry>();
			// The new name field moves into the edit container and keeps its local layout
			// (worldPositionStays is false). It is therefore shown and hidden together with the
			// Save and Cancel buttons.
			row.newName.transform.SetParent(row.editContainer.transform, false);
			Click(Add<Button>(row.gameObject, "Edit"), row.EditName);
			Click(Add<Button>(row.editContainer, "Save"), row.RenameDevice);
			Click(Add<Button>(row.editContainer, "Cancel"), row.CancelEdit);
			// The delete button is taken from the row's own field rather than added here.
			Click(row.buttonDelete, row.DeleteDevice);
		}

		// ---- The support forms: a category dropdown (or list box), the mail and the message, a send button.

		static void AccountSupport() {
			var support = Page<SupportPage>("support", p => {
				// The category dropdown and its caption are made inside the page's callback. The
				// caption is the Text into which the dropdown writes the chosen option's label.
				p._categoryDropdown = Add<Dropdown>(p.gameObject, "Category");
				p._categoryDropdown.captionText = Add<Text>(p._categoryDropdown.gameObject, "Label");
			});
			// The listener drops the new index v, and OnCategoryChange is called with no argument.
			support._categoryDropdown.onValueChanged.AddListener(v => support.OnCategoryChange());
			Click(Add<Button>(support.gameObject, "Send"), support.SendTicket);
			// The LB support page uses a list box for its categories. AccountListBox is called
			// with no options, so that list box starts with an empty list.
			var supportLB = Page<SupportPageLB>("supportLB", p => p._ddlCategories = AccountListBox(p.gameObject));
			Click(Add<Button>(supportLB.gameObject, "Send"), supportLB.SendTicket);
		}

		/// <summary>A shown list box, with a button (its label a Text child) an option.</summary>
		static ListBox AccountListBox(GameObject parent, params ListBox.Option[] options) {
			return Add<ListBox>(parent, "ListBox", "Untagged", true, box => {
				// Each call asks Prefab for a ListBoxOption and adds a Label Text to the object it
				// returns.
				box.optionPrefab = Prefab<Button>("ListBoxOption");
				Add<Text>(box.optionPrefab.gameObject, "Label");
				// ToList copies the params array into the list box's options; when no options are
				// passed, the list is empty.
				box.options = options.ToList();
			});
		}

		// ---- The account windows: login with a name or mail, the pin, the credentials, a blocked user, an update.

		static void AccountWindows() {
			// Each account window is built with Fullscreen under its tag. The pin and credentials
			// windows wire their existing submitButton fields, while their Close buttons are added
			// here.
			var login = Fullscreen<LoginWithCredentials>("loginWithCredentials");
			Changed(login.usernameOrEmailInput, login.OnUsernameOrEmailValueChanged);
			Click(Add<Button>(login.gameObject, "SendDevicePin"), login.OnSendDevicePinClicked);
			Click(Add<Button>(login.gameObject, "EnterPin"), login.OnEnterPinClicked);
			// The Facebook login button goes under the login window's socialLogin object, not
			// under the window itself.
			Click(Add<Button>(login.socialLogin, "Facebook"), login.OnFacebookLoginClicked);
			Click(Add<Button>(login.gameObject, "Close"), login.OnCloseClicked);
			var pin = Fullscreen<EnterPin>("enterPin");
			Click(pin.submitButton, pin.OnSubmitClicked);
			Click(Add<Button>(pin.gameObject, "Close"), pin.OnCloseClicked);
			var credentials = Fullscreen<AddCredentialsWindow>("addCredentials");
			Click(credentials.submitButton, credentials.OnSubmitClicked);
			Click(Add<Button>(credentials.gameObject, "Close"), credentials.OnCloseClicked);
			var blocked = Fullscreen<UserBlocked>("userBlocked");
			// The blocked user window and the update warning each have a single button, and both
			// are wired to their OnClick.
			Click(Add<Button>(blocked.gameObject, "Support"), blocked.OnClick);
			var update = Fullscreen<UpdateWarning>("updateWarning");
			Click(Add<Button>(update.gameObject, "Update"), update.OnClick);
		}

		// ---- The name prompt (built with the overlay): the name's input, submit, the terms, login with an account.

		static void AccountNamePrompt() {
			// GetComponentInChildren with true also finds the prompt while its object is inactive,
			// so the prompt can be wired before it is shown.
			var prompt = overlay.fullscreenWindow.GetComponentInChildren<NameOrLogin>(true);
			Changed(prompt.input, prompt.OnUsernameValueChanged);
			// onEndEdit passes the final text; the listener drops it, and OnEndEdit takes no
			// argument.
			prompt.input.onEndEdit.AddListener(v => prompt.OnEndEdit());
			Click(Add<Button>(prompt.gameObject, "Submit"), prompt.OnSubmitUsernameClick);
			// The Accept button sits under the prompt's acceptTerms object.
			Click(Add<Button>(prompt.acceptTerms, "Accept"), prompt.OnAcceptTermsClick);
			Click(Add<Button>(prompt.gameObject, "Terms"), prompt.OnViewTermsClick);
			Click(Add<Button>(prompt.gameObject, "Privacy"), prompt.OnViewPrivacyClick);
			Click(Add<Button>(prompt.gameObject, "LoginWithAccount"), prompt.OnLoginWithAccountClicked);
		}

		// ---- The profile window: the profile, the own achievements, the medals, the avatar editor with its items and cart.

		static void AccountProfile() {
			// One achievement prefab, given an Image, is shared by the achievements page and by
			// the profile page's achievement list.
			var achievement = Prefab<ProfileAchievement>("ProfileAchievement", a => a.gameObject.AddComponent<Image>());
			var avatarItem = Prefab<AvatarItemController>("AvatarItem");
			// The avatar item is clicked on itself. The same prefab fills both the item box and
			// the avatar change list.
			Click(ButtonOn(avatarItem), avatarItem.OnClick);
			var cartItem = Prefab<CartItemController>("CartItem");
			Click(Add<Button>(cartItem.gameObject, "Remove"), cartItem.OnRemove);
			// The cart item template is turned off after its Remove button is added.
			cartItem.gameObject.SetActive(false);
			// The window's pages are nested in its callback, and each page gets the window as
			// _parent. The avatar page's item box, cart and avatar change get the avatar page as
			// pageController.
			var profile = Fullscreen<ProfilePagesController>("profile", p => {
				p.achievementPrefab = achievement;
				p.achievementsPage = Child(p.gameObject, "AchievementsPage", false);
				p.achievementsContainer = Child(p.achievementsPage, "List");
				p.profilePage = Add<ProfilePageController>(p.gameObject, "ProfilePage", "Untagged", false, page => {
					page._parent = p;
					page.image = Add<ProfileImage>(page.gameObject, "Image");
					page.usernameBox = Child(page.gameObject, "Username");
					page.editUsernameBox = Child(page.gameObject, "EditUsername", false);
					page.usernameInput = Add<InputField>(page.editUsernameBox, "Input");
					page.acvPrefab = achievement;
					page.acvContainer = Child(page.gameObject, "AchievementList");
					page.medalContainer = Child(page.gameObject, "MedalList");
					page.sendMailBox = Child(page.gameObject, "SendMail", false);
					page.sendMailInput = Add<InputField>(page.sendMailBox, "Input");
				});
				p.medalsPage = Add<MedalsPageController>(p.gameObject, "MedalsPage", "Untagged", false, m => {
					m._parent = p;
					m.medalsContainer = Child(m.gameObject, "List");
					m.medalPrefab = Prefab<Medal>("Medal", medal => medal.gameObject.AddComponent<CanvasGroup>());
				});
				p.avatarPage = Add<AvatarPageController>(p.gameObject, "AvatarPage", "Untagged", false, a => {
					a._parent = p;
					a.previewImage = Add<PreviewImageController>(a.gameObject, "Preview");
					a.buttonBackToProfile = Child(a.gameObject, "BackToProfile");
					a.buttonBackToBuild = Child(a.gameObject, "BackToBuild", false);
					a.iconHolder = Add<AvatarIconHolder>(a.gameObject, "Icons", "Untagged", true,
						h => h.avatarIcons = Listed(Models.con.avatarItems?.Keys).Select(id => Sprite(id.ToString())).ToArray());
					a.avatarBuildContainer = Child(a.gameObject, "Build");
					a.itemBox = Add<ItemBoxController>(a.avatarBuildContainer, "Items", "Untagged", true, b => {
						b.pageController = a;
						b.avatarItemPrefab = avatarItem;
						b.avatarItemContainer = Child(b.gameObject, "List");
					});
					a.cartItemList = Add<CartItemListController>(a.avatarBuildContainer, "Cart", "Untagged", true, c => {
						c.pageController = a;
						c.cartItemPrefab = cartItem;
					});
					a.avatarChangeContainer = Child(a.gameObject, "Change", false);
					a.avatarChange = Add<AvatarChangeController>(a.avatarChangeContainer, "Avatars", "Untagged", true, c => {
						c.pageController = a;
						c.avatarItemPrefab = avatarItem;
						c.avatarItemContainer = Child(c.gameObject, "List");
					});
				});
			});
			// The window-level buttons are wired after Fullscreen returns, and they read the
			// fields its callback filled.
			Click(Add<Button>(profile.gameObject, "Close"), profile.Close);
			Click(Add<Button>(profile.achievementsPage, "Back"), profile.ShowProfile);

			var page = profile.profilePage;
			// Buttons the profile page already holds as fields are wired as they are. The Save,
			// Send, Group, Achievements and Medals buttons are added first.
			Click(page.avatarBuilderButton, page.ShowAvatar);
			Click(page.editUsernameButton, page.ShowNameEditor);
			Click(Add<Button>(page.editUsernameBox, "Save"), page.SaveUsername);
			Click(page.actionSendMail, page.ShowSendMailBox);
			Click(Add<Button>(page.sendMailBox, "Send"), page.SendMail);
			Click(page.btnVisitTown, page.ShowTown);
			Click(page.addFriend, page.AddFriend);
			Click(page.removeFriend, page.RemoveFriend);
			Click(Add<Button>(page.gameObject, "Group"), page.SwitchToGroup);
			Click(Add<Button>(page.gameObject, "Achievements"), page.ShowAchievements);
			Click(Add<Button>(page.gameObject, "Medals"), page.ShowMedals);

			var medals = profile.medalsPage;
			Click(Add<Button>(medals.gameObject, "Back"), medals.BackToProfile);

			var avatar = profile.avatarPage;
			// The avatar page's two back targets are the objects Child made, so ButtonOn is given
			// their transforms.
			Click(ButtonOn(avatar.buttonBackToProfile.transform), avatar.BackToProfile);
			Click(ButtonOn(avatar.buttonBackToBuild.transform), avatar.ShowAvatarBuild);
			Click(Add<Button>(avatar.avatarBuildContainer, "ChangeAvatar"), avatar.ShowAvatarChange);
			Click(avatar.buyAndSaveButton.button, avatar.OnBuyAndSaveClicked);
			Click(avatar.resetButton, avatar.ResetItems);
		}
	}
}
