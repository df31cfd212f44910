using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using drataVio.core;
using drataVio.models;
using GameServer;
using prefabs;
using scene;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// Account, settings and navigation jobs (name, login, settings, reset and delete, devices,
	/// support, blocked and update screens, menu), each run from the handler a player's tap calls,
	/// against the server stand-in, to what the page shows.
	/// </summary>
	[Collection("Engine")]
	public class AccountJobTests : IDisposable
	{
		readonly List<string> errors = new List<string>();
		readonly JsonNode user = Server.Model("user");
		readonly int requestsBefore = Server.Requests().Count;

		/// <summary>
		/// The server's player goes back to what the other tests start with, in a newer version
		/// than the one the program holds; the sign-in ends.
		/// </summary>
		public void Dispose()
		{
			Debug.logged -= OnLog;
			user["version"] = (int)Server.Model("user")["version"] + 1;
			Server.Set("models", "user", user);
			Facebook.Unity.FB.signedInToken = null;
		}

		void OnLog(LogType type, string line)
		{
			if (type == LogType.Exception || type == LogType.Error)
				errors.Add(line);
		}

		/// <summary>The requests of the action this test sent.</summary>
		List<ReceivedRequest> Sent(string action)
		{
			return Server.Requests().Skip(requestsBefore).Where(r => r.action == action).ToList();
		}

		/// <summary>The fields each request of the action sent, joined by spaces.</summary>
		List<string> Sent(string action, params string[] fields)
		{
			return Sent(action).Select(r => string.Join(" ", fields.Select(f => r.fields[f]))).ToList();
		}

		/// <summary>The settings this test sent (the tutorial's steps left out).</summary>
		List<string> SentSettings()
		{
			return Sent("modifyUser", "field", "value").Where(s => !s.StartsWith("tutorial")).ToList();
		}

		static void Until(Func<bool> condition)
		{
			Assert.True(EngineLoop.RunUntil(condition, 5));
		}

		static FullscreenWindowController Fullscreen { get { return UiController.overlay.fullscreenWindow; } }

		static T Find<T>() where T : Component
		{
			return GameObject.Find("Game").GetComponentInChildren<T>(true);
		}

		/// <summary>
		/// The host's Game scene, started, with the windows these jobs open as the scene holds them:
		/// pages tagged under the window's content, fullscreen windows tagged under the overlay's
		/// controller, the settings page with its entries and device list. The log is read from then
		/// on.
		/// </summary>
		void Start()
		{
			Debug.logged -= OnLog;
			Scenes.StartApp(() =>
			{
				Host.Scenes.BuildGame();
				var content = UiController.content.window.content;
				content.SetActive(false);
				Page<MenuPage>(content, "menu").gameController = GameController.instance;
				var settings = Page<SettingsPage>(content, "settings");
				Add<SettingsEntity>(settings, "sound").settingName = "sound";
				Add<PushSettingsEntity>(settings, "pushMessages").settingName = "pushMessages";
				var language = Add<LanguageSettingsEntity>(settings, "language").languageOptions;
				Options(language, "en", "de");
				Add<PlayAccountSettingEntity>(settings, "play");
				Add<WebAccountSettingEntity>(settings, "web");
				Add<FacebookSettingEntity>(settings, "facebook");
				Add<ResetAccountSettingEntity>(settings, "reset");
				Add<DeleteAccountSettingEntity>(settings, "delete");
				settings.deviceManager.deviceScroller = Scroller<DeviceScroller, DeviceEntry>(settings.deviceManager.gameObject);
				var support = Page<SupportPage>(content, "support")._categoryDropdown;
				support.captionText = Host.Scenes.Add<Text>(support.gameObject, "Label");
				Options(Page<SupportPageLB>(content, "supportLB")._ddlCategories);
				var fullscreen = Fullscreen.gameObject;
				Page<LoginWithCredentials>(fullscreen, "loginWithCredentials");
				Page<EnterPin>(fullscreen, "enterPin");
				Page<AddCredentialsWindow>(fullscreen, "addCredentials");
				Page<UserBlocked>(fullscreen, "userBlocked");
				Page<UpdateWarning>(fullscreen, "updateWarning");
				Page<prefabs.profile.ProfilePagesController>(fullscreen, "profile");
				content.SetActive(true);
			});
			Debug.logged += OnLog;
		}

		static T Page<T>(GameObject parent, string tag) where T : Component
		{
			var page = Host.Scenes.Add<T>(parent, tag);
			page.gameObject.tag = tag;
			page.gameObject.SetActive(false);
			return page;
		}

		static T Add<T>(Component parent, string name) where T : Component
		{
			return Host.Scenes.Add<T>(parent.gameObject, name);
		}

		/// <summary>A list box shown with a button per option (labels and sprites named as given).</summary>
		static void Options(ListBox box, params string[] names)
		{
			box.gameObject.SetActive(true);
			box.optionPrefab = Host.Scenes.Add<Button>(Host.Scenes.Add<Transform>(box.gameObject, "Prefabs").gameObject, "Option");
			box.optionPrefab.transform.parent.gameObject.SetActive(false);
			Host.Scenes.Add<Text>(box.optionPrefab.gameObject, "Label");
			box.options = names.Select((name, i) => new ListBox.Option { value = i, label = name, sprite = new Sprite { name = name } }).ToList();
		}

		/// <summary>A scroll view whose content is the scroller, with rows copied from one of TRow.</summary>
		static TScroller Scroller<TScroller, TRow>(GameObject parent) where TScroller : Component where TRow : Component
		{
			var scroller = Host.Scenes.Add<TScroller>(Host.Scenes.Add<ScrollRect>(parent, "Scroll View").gameObject, "Content");
			scroller.GetComponent<InfiniteScroll>().itemBase = Host.Scenes.Add<TRow>(scroller.gameObject, "Row").GetComponent<RectTransform>();
			return scroller;
		}

		/// <summary>Taps a list box's option button.</summary>
		static void Pick(ListBox box, int index)
		{
			box.optionContainer.GetChild(index).GetComponent<Button>().onClick.Invoke();
		}

		static Dialog ShownDialog(string titleKey)
		{
			var dialog = UiController.overlay.dialog;
			Until(() => dialog.gameObject.activeSelf && dialog.title.text == Models.i18n.Get(titleKey));
			return dialog;
		}

		[Fact]
		public void ChoosingANameChecksItSendsItAndClosesThePrompt()
		{
			Start();
			Until(() => Fullscreen.activeTag == "nameOrLogin");
			var prompt = Find<NameOrLogin>();
			prompt.OnViewTermsClick();
			prompt.OnViewPrivacyClick();
			Assert.Equal(new[] { "https://static.game-studio.example/AGB_EN.pdf", "https://static.game-studio.example/privacy_statement_EN.pdf" }, Application.openedUrls.TakeLast(2));

			var result = Server.Set("results", "checkNameExists", JsonNode.Parse("{\"nameExists\": true}"));
			try
			{
				prompt.input.text = "ab";
				prompt.OnUsernameValueChanged();
				prompt.input.text = "Rookie";
				prompt.OnUsernameValueChanged();
				Until(() => prompt.usernameTakenError.activeSelf);
			}
			finally
			{
				Server.Set("results", "checkNameExists", result);
			}
			Assert.Equal(new[] { "Rookie" }, Sent("checkNameExists", "name"));

			prompt.input.text = new string('x', 33);
			prompt.OnSubmitUsernameClick();
			prompt.input.text = "Rookie";
			prompt.OnSubmitUsernameClick();
			Until(() => !Fullscreen.IsVisible());
			Assert.Equal("Rookie", Models.user.name);
			Assert.Equal(new[] { "name Rookie" }, SentSettings());
			Assert.Empty(errors);
		}

		[Fact]
		public void LoggingInSendsAPinAndOpensItsEntryAndAFacebookRefusalSendsNothing()
		{
			Start();
			Until(() => Fullscreen.activeTag == "nameOrLogin");
			Find<NameOrLogin>().OnLoginWithAccountClicked();
			Assert.Equal("loginWithCredentials", Fullscreen.activeTag);
			var login = Find<LoginWithCredentials>();
			login.usernameOrEmailInput.text = "abc";
			login.OnSendDevicePinClicked();
			login.usernameOrEmailInput.text = "player@example.com";
			login.OnSendDevicePinClicked();
			Until(() => Fullscreen.activeTag == "enterPin");
			Assert.Equal(new[] { "player@example.com" }, Sent("sendDevicePin", "email"));

			Find<EnterPin>().OnCloseClicked();
			Find<NameOrLogin>().OnLoginWithAccountClicked();
			login.OnFacebookLoginClicked();
			EngineLoop.RunFrames(5);
			Assert.Empty(Sent("addDeviceWithFacebook"));
			Assert.Equal("loginWithCredentials", Fullscreen.activeTag);
			Assert.Empty(errors);
		}

		[Fact]
		public void SettingsToggleSendTheirValueAndLinkAccounts()
		{
			Start();
			Find<MenuPage>().OnContentButtonClick("settings");
			var sound = Find<SettingsEntity>();
			Until(() => sound.buttonText.text == Models.i18n.Get("on"));
			sound.OnButtonClicked();
			Until(() => sound.buttonText.text == Models.i18n.Get("off"));
			var push = Find<PushSettingsEntity>();
			push.OnButtonClicked();
			Until(() => SentSettings().Count == 2);
			Assert.Equal(new[] { "sound 0", "pushMessages 0" }, SentSettings());
			Assert.All(push.gameObject.Children(), child => Assert.False(child.activeSelf));

			Find<PlayAccountSettingEntity>().OnButtonClicked();
			Find<WebAccountSettingEntity>().OnButtonClicked();
			Assert.Equal("addCredentials", Fullscreen.activeTag);
			Facebook.Unity.FB.signedInToken = "fb-token";
			Find<FacebookSettingEntity>().OnButtonClicked();
			ShownDialog("addFacebookCredentialsSuccessfulTitle");
			Assert.Equal(new[] { "fb-token" }, Sent("addCredentialsFacebook", "facebookToken"));
			Assert.Empty(errors);
		}

		[Fact]
		public void ChoosingALanguageAsksThenKeepsItAndReloads()
		{
			Start();
			Window.Show("settings");
			var language = Find<LanguageSettingsEntity>();
			try
			{
				Pick(language.languageOptions, 1);
				ShownDialog("settings.language.change.title").btn2.onClick.Invoke();
				Assert.Equal(0, language.languageOptions.GetSelectedIndex());
				Pick(language.languageOptions, 1);
				ShownDialog("settings.language.change.title").btn1.onClick.Invoke();
				Assert.Equal("de", PlayerPrefs.GetString("language"));
				Assert.True(EngineLoop.quit);
			}
			finally
			{
				PlayerPrefs.SetString("language", "en");
				PlayerPrefs.DeleteKey("languageIndex");
			}
			Assert.Empty(errors);
		}

		[Fact]
		public void ResettingOrDeletingTheAccountAsksThenSendsAndEndsTheGame()
		{
			foreach (var (action, title, tap) in new (string, string, Action)[] {
				("resetUser", "resetAccountDialogTitle", () => Find<ResetAccountSettingEntity>().OnButtonClicked()),
				("deleteUser", "deleteAccountDialogTitle", () => Find<DeleteAccountSettingEntity>().OnButtonClicked()) })
			{
				Start();
				Window.Show("settings");
				tap();
				ShownDialog(title).btn2.onClick.Invoke();
				EngineLoop.RunFrames(3);
				Assert.Empty(Sent(action));
				tap();
				ShownDialog(title).btn1.onClick.Invoke();
				Until(() => EngineLoop.quit);
				Assert.Single(Sent(action));
			}
			Assert.Empty(errors);
		}

		[Fact]
		public void DevicesListRenameAndDeleteThenReload()
		{
			Start();
			Window.Show("settings");
			var manager = Find<DeviceManager>();
			Assert.False(manager.gameObject.activeSelf);
			manager.Toggle();
			DeviceEntry entry = null;
			Until(() => (entry = manager.deviceScroller.GetComponentsInChildren<DeviceEntry>().FirstOrDefault(e => e.deviceName.text == "Tablet")) != null);
			Assert.True(entry.buttonDelete.gameObject.activeSelf);

			entry.EditName();
			entry.newName.text = " ab ";
			entry.RenameDevice();
			ShownDialog("error").btn1.onClick.Invoke();
			entry.newName.text = "Old tablet";
			entry.RenameDevice();
			Until(() => !entry.editContainer.activeSelf && Sent("getDevices").Count == 2);
			Assert.Equal(new[] { "tablet-token Old tablet" }, Sent("renameDevice", "deviceToken", "name"));

			entry.DeleteDevice();
			ShownDialog("deleteDeviceTitle").btn1.onClick.Invoke();
			Until(() => Sent("getDevices").Count == 3);
			Assert.Equal(new[] { "tablet-token" }, Sent("deleteDevice", "deviceToken"));
			Assert.Empty(errors);
		}

		[Fact]
		public void SupportTicketsNeedAMailAndAMessageThenAreSentAndConfirmed()
		{
			Start();
			Window.Show("support");
			var page = Find<SupportPage>();
			page._categoryDropdown.value = 2;
			page.OnCategoryChange();
			page._inputMail.text = "player@example.com";
			page.SendTicket();
			ShownDialog("error").btn1.onClick.Invoke();
			page._inputMail.text = "player.example.com";
			page._inputMessage.text = "Help";
			page.SendTicket();
			ShownDialog("error").btn1.onClick.Invoke();
			page._inputMail.text = "player@example.com";
			page.SendTicket();
			Until(() => !Window.IsVisible());
			ShownDialog("support.page.ticket.title").btn1.onClick.Invoke();

			Window.Show("supportLB");
			var pageLB = Find<SupportPageLB>();
			EngineLoop.RunFrames(1);
			Pick(pageLB._ddlCategories, 14);
			pageLB._inputMail.text = "player@example.com";
			pageLB._inputMessage.text = "Lost";
			pageLB.SendTicket();
			Until(() => !Window.IsVisible());
			ShownDialog("support.page.ticket.title");
			Assert.Equal(new[] { "player@example.com 49 11 Help", "player@example.com 52 51 Lost" }, Sent("requestSupport", "email", "category", "subcategory", "message"));
			Assert.Empty(errors);
		}

		[Fact]
		public void BlockedAndUpdateRepliesShowTheirScreensWhichOpenTheirLinkAndQuit()
		{
			foreach (var (flag, tag, url) in new[] { ("isBlocked", "userBlocked", "http://support.quadario.example/?productID=211"), ("needsUpdate", "updateWarning", "http://www.game-studio.example/bloody-war") })
			{
				Start();
				Until(() => Fullscreen.activeTag == "nameOrLogin");
				Server.Set("reply", flag, true);
				try
				{
					var prompt = Find<NameOrLogin>();
					prompt.input.text = "Rookie";
					prompt.OnUsernameValueChanged();
					Until(() => Fullscreen.activeTag == tag);
				}
				finally
				{
					Server.Set("reply", flag, false);
				}
				dynamic screen = Fullscreen.GetComponentsInChildren<FullscreenWindow>().Single(w => w.tag == tag);
				screen.OnClick();
				Assert.Equal(url, Application.openedUrls.Last());
				Assert.True(EngineLoop.quit);
			}
			Assert.Empty(errors);
		}

		[Fact]
		public void TheBackKeyClosesLayersInOrderThenOpensTheMenuWhoseButtonsNavigateAndLogOut()
		{
			Start();
			Until(() => Fullscreen.activeTag == "nameOrLogin");
			Input.ReleaseKey(KeyCode.Escape);
			EngineLoop.RunFrames(1);
			Assert.False(Fullscreen.IsVisible());
			Assert.True(Window.IsVisible());
			Input.ReleaseKey(KeyCode.Escape);
			EngineLoop.RunFrames(1);
			Assert.False(Window.IsVisible());
			Input.ReleaseKey(KeyCode.Escape);
			EngineLoop.RunFrames(1);
			var menu = Find<MenuPage>();
			Assert.True(menu.gameObject.activeInHierarchy);

			menu.OnContentButtonClick("support");
			Assert.True(Find<SupportPage>().gameObject.activeInHierarchy);
			menu.ShowProfilePage();
			Assert.Equal("profile", Fullscreen.activeTag);
			menu.ShowAchievementPage();
			Assert.True(Find<prefabs.profile.ProfilePagesController>().achievementsPage.activeSelf);
			menu.OpenExternalSite("facebook");
			menu.OnShowImprintClick();
			menu.OnShowLegalClick();
			Assert.Equal(new[] { "https://www.facebook.com/examplegamestudio/?fref=ts", "http://www.game-studio.example/imprint", "http://www.game-studio.example/imprint/#Terms" }, Application.openedUrls.TakeLast(3));

			var history = GameController.instance._stateHistory;
			Assert.IsType<drataVio.town.TownController.DefaultState>(history.Peek());
			GameController.instance.ToggleMap();
			Until(() => history.Peek() is drataVio.map.MapController.DefaultState);
			GameController.instance.ToggleMap();
			Until(() => history.Peek() is drataVio.town.TownController.DefaultState);

			menu.OnLogoutButtonClick();
			Until(() => EngineLoop.quit);
			Assert.Single(Sent("logoutUser"));
			Assert.Empty(errors);
		}
	}
}
