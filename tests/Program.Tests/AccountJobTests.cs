/*
 * Drives the Game scene through account, settings and navigation taps, then checks the page state
 * and the requests the test server recorded. xUnit builds a new instance for each test, so the
 * constructor blanks the server user's name and Dispose writes back the user read before that.
 * Most tests call Start, act through Tap, Pick or the shared dialog's buttons, wait with Until,
 * and compare what Sent returns. Sent counts only requests past requestsBefore, so earlier tests'
 * traffic is ignored. The Engine collection keeps these tests from running alongside others that
 * share the engine, and each test ends by expecting no logged error or exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using drataVio.core;
using drataVio.models;
using GameServer;
using prefabs;
using prefabs.profile;
using scene;
using scene.audio;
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
		/// <summary>
		/// Filled by OnLog with Error and Exception lines, and only while Start's subscription is
		/// in place.
		/// </summary>
		readonly List<string> errors = new List<string>();
		/// <summary>
		/// Field initializers run before the constructor body, so this holds the user from before
		/// the name was blanked; Dispose restores it.
		/// </summary>
		readonly JsonNode user = Server.Model("user");
		/// <summary>
		/// Server.Requests() keeps earlier entries in order, so skipping this many leaves only this
		/// test's requests.
		/// </summary>
		readonly int requestsBefore = Server.Requests().Count;

		/// <summary>The stand-in's player as the data file has it: without a name yet.</summary>
		public AccountJobTests()
		{
			// Applied before every test; tests that need other user fields call SetUser again
			// before Start, so the scene loads with them.
			SetUser(user => user["name"] = "");
		}

		static void SetUser(Action<JsonNode> change)
		{
			// A read, change and write of the whole user model; the change reaches the client only
			// when the scene next loads it.
			var user = Server.Model("user");
			change(user);
			Server.Set("models", "user", user);
		}

		/// <summary>The server's player goes back to what the other tests start with; the sign-in ends.</summary>
		public void Dispose()
		{
			// Unsubscribes first, so nothing logged during teardown lands in errors.
			Debug.logged -= OnLog;
			Server.Set("models", "user", user);
			// Clears the token the settings test sets, so a later Facebook login starts without
			// one.
			Facebook.Unity.FB.signedInToken = null;
		}

		void OnLog(LogType type, string line)
		{
			// Warnings and plain logs are ignored.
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
			// Each request becomes one string, for example "name Rookie" for Sent("modifyUser",
			// "field", "value").
			return Sent(action).Select(r => string.Join(" ", fields.Select(f => r.fields[f]))).ToList();
		}

		/// <summary>The settings this test sent (the tutorial's steps left out).</summary>
		List<string> SentSettings()
		{
			// Every setting whose text starts with "tutorial" is dropped, whatever follows it.
			return Sent("modifyUser", "field", "value").Where(s => !s.StartsWith("tutorial")).ToList();
		}

		static void Until(Func<bool> condition)
		{
			// Fails the test with no message when RunUntil gives false, that is, when the
			// condition never held within its limit.
			Assert.True(EngineLoop.RunUntil(condition, 5));
		}

		/// <summary>
		/// Read again on each use, so it follows the overlay after the app is restarted.
		/// </summary>
		static FullscreenWindowController Fullscreen { get { return UiController.overlay.fullscreenWindow; } }

		static T Find<T>() where T : Component
		{
			// The true argument lets it find inactive objects, so a page can be found before it is
			// shown.
			return GameObject.Find("Game").GetComponentInChildren<T>(true);
		}

		/// <summary>The settings page's entry of the setting.</summary>
		static SettingsEntity Setting(string name)
		{
			// Single throws if no entry or more than one carries the name.
			return GameObject.Find("Game").GetComponentsInChildren<SettingsEntity>(true).Single(e => e.settingName == name);
		}

		/// <summary>The host's Game scene, started; the log is read from then on.</summary>
		void Start()
		{
			// Removing the handler before adding it leaves exactly one subscription when a test
			// starts the app twice. Lines logged while the scene starts are not collected.
			Debug.logged -= OnLog;
			Scenes.StartApp(Host.Scenes.BuildGame);
			Debug.logged += OnLog;
		}

		/// <summary>Taps the button of that name under the object (its only button, if no name is given).</summary>
		static void Tap(Component parent, string name = null)
		{
			// With no name, the object must hold exactly one button; with a name, exactly one
			// button must have that GameObject name.
			parent.GetComponentsInChildren<Button>(true).Single(b => name == null || b.name == name).onClick.Invoke();
		}

		/// <summary>Taps a list box's option button.</summary>
		static void Pick(ListBox box, int index)
		{
			// The index follows the order of optionContainer's children.
			box.optionContainer.GetChild(index).GetComponent<Button>().onClick.Invoke();
		}

		static Dialog ShownDialog(string titleKey)
		{
			var dialog = UiController.overlay.dialog;
			// Matching the localized title keeps an earlier dialog with another title from
			// satisfying the wait; the shared dialog object is returned for its btn1 or btn2.
			Until(() => dialog.gameObject.activeSelf && dialog.title.text == Models.i18n.Get(titleKey));
			return dialog;
		}

		[Fact]
		public void ChoosingANameChecksItSendsItAndClosesThePrompt()
		{
			// Makes the prompt ask for the terms before a name is stored.
			SetUser(user => user["mustAcceptTerms"] = true);
			Start();
			Until(() => Fullscreen.activeTag == "nameOrLogin");
			var prompt = Find<NameOrLogin>();
			Tap(prompt, "Terms");
			Tap(prompt, "Privacy");
			// The Terms and Privacy taps must have opened the terms link and then the privacy
			// link.
			Assert.Equal(new[] { "https://static.game-studio.example/AGB_EN.pdf", "https://static.game-studio.example/privacy_statement_EN.pdf" }, Application.openedUrls.TakeLast(2));

			// The prompt checks this suggested name on its own, so it is filtered out of the
			// checks asserted below.
			var suggested = Models.i18n.Get("soldier") + " " + Models.user.userID;
			// Set returns the previous result, which the finally block puts back so later name
			// checks get the usual reply.
			var result = Server.Set("results", "checkNameExists", JsonNode.Parse("{\"nameExists\": true}"));
			try
			{
				// Both texts are typed, but the assertion after the block expects only the second
				// one to reach checkNameExists.
				prompt.input.text = "ab";
				prompt.input.text = "Rookie";
				Until(() => prompt.usernameTakenError.activeSelf);
				// The reply, which brings the nameless user, leaves the typed name.
				Assert.Equal("Rookie", prompt.input.text);
			}
			finally
			{
				Server.Set("results", "checkNameExists", result);
			}
			// Besides the name it suggests, the prompt checks a typed name long enough.
			Assert.Equal(new[] { "Rookie" }, Sent("checkNameExists", "name").Where(name => name != suggested));

			// A 33-character name is submitted and the terms are accepted; the empty settings
			// asserted below show that this sends no name.
			prompt.input.text = new string('x', 33);
			Tap(prompt, "Submit");
			Tap(prompt, "Accept");
			prompt.input.text = "Rookie";
			// Ends the edit by hand, as a player leaving the field would.
			prompt.input.onEndEdit.Invoke(prompt.input.text);
			// The terms come first: ending the edit sends nothing, accepting them sends the name.
			EngineLoop.RunFrames(5);
			Assert.True(prompt.acceptTerms.activeSelf);
			Assert.Empty(SentSettings());
			Tap(prompt, "Accept");
			// The prompt must close, the client's model must take the name, and exactly one name
			// setting must have been sent.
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
			Tap(Find<NameOrLogin>(), "LoginWithAccount");
			Assert.Equal("loginWithCredentials", Fullscreen.activeTag);
			var login = Find<LoginWithCredentials>();
			login.usernameOrEmailInput.text = "abc";
			// "abc" has no mail form, so the field turns red and the Send tap below must send
			// nothing. Only the later address reaches sendDevicePin.
			Assert.Equal(Color.red, login.usernameOrEmailInput.GetComponent<Image>().color);
			Tap(login, "SendDevicePin");
			login.usernameOrEmailInput.text = "player@example.com";
			Tap(login, "SendDevicePin");
			Until(() => Fullscreen.activeTag == "enterPin");
			Assert.Equal(new[] { "player@example.com" }, Sent("sendDevicePin", "email"));

			Tap(Find<EnterPin>(), "Close");
			Tap(Find<NameOrLogin>(), "LoginWithAccount");
			// Dispose cleared FB.signedInToken, so this Facebook login has no token. The test
			// expects no request and the login page to stay.
			Tap(login, "Facebook");
			EngineLoop.RunFrames(5);
			Assert.Empty(Sent("addDeviceWithFacebook"));
			Assert.Equal("loginWithCredentials", Fullscreen.activeTag);
			Assert.Empty(errors);
		}

		[Fact]
		public void SettingsToggleSendTheirValueTheSoundFollowsAndLinkAccounts()
		{
			Start();
			Tap(Find<MenuPage>(), "settings");
			var sound = Setting("sound");
			Until(() => sound.buttonText.text == Models.i18n.Get("on"));
			// The source playing the window-open sound, found by the name of the Sound constant.
			var windowOpen = Find<SoundController>().soundSources.Single(s => s.name == Sound.WINDOW_OPEN.name);
			Tap(UiController.headUpDisplay, "Build");
			Assert.True(windowOpen.isPlaying);
			Tap(sound);
			Until(() => sound.buttonText.text == Models.i18n.Get("off"));
			// Turning the sound off must stop the playing source, and a second Build tap must not
			// start it again.
			Until(() => !windowOpen.isPlaying);
			Tap(UiController.headUpDisplay, "Build");
			Assert.False(windowOpen.isPlaying);
			var push = Setting("pushMessages");
			Tap(push);
			// Two settings are expected, sound and then push messages, each sent as 0 once turned
			// off.
			Until(() => SentSettings().Count == 2);
			Assert.Equal(new[] { "sound 0", "pushMessages 0" }, SentSettings());
			Assert.All(push.gameObject.Children(), child => Assert.False(child.activeSelf));

			Tap(Find<PlayAccountSettingEntity>());
			Tap(Find<WebAccountSettingEntity>());
			// The web account tap must open addCredentials, and the play account tap before it
			// must not get in the way.
			Assert.Equal("addCredentials", Fullscreen.activeTag);
			// With a token present the Facebook link succeeds, shows its success dialog and sends
			// that token.
			Facebook.Unity.FB.signedInToken = "fb-token";
			Tap(Find<FacebookSettingEntity>());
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
				// btn2 declines, and the list must go back to the first option. btn1 accepts,
				// stores "de" and ends the app.
				ShownDialog("settings.language.change.title").btn2.onClick.Invoke();
				Assert.Equal(0, language.languageOptions.GetSelectedIndex());
				Pick(language.languageOptions, 1);
				ShownDialog("settings.language.change.title").btn1.onClick.Invoke();
				Assert.Equal("de", PlayerPrefs.GetString("language"));
				Assert.True(EngineLoop.quit);
			}
			finally
			{
				// Puts English back and removes the stored index, so later tests start in English.
				PlayerPrefs.SetString("language", "en");
				PlayerPrefs.DeleteKey("languageIndex");
			}
			Assert.Empty(errors);
		}

		[Fact]
		public void ResettingOrDeletingTheAccountAsksThenSendsAndEndsTheGame()
		{
			// Both account actions run in one test, and the app is restarted for each. Sent
			// filters by action, so each Single counts only that action's request.
			foreach (var (action, title, tap) in new (string, string, Action)[] {
				("resetUser", "resetAccountDialogTitle", () => Tap(Find<ResetAccountSettingEntity>())),
				("deleteUser", "deleteAccountDialogTitle", () => Tap(Find<DeleteAccountSettingEntity>())) })
			{
				Start();
				Window.Show("settings");
				tap();
				// Declining must send nothing within three frames; confirming must send one
				// request and quit.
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
			Tap(Find<SettingsPage>(), "Devices");
			DeviceEntry entry = null;
			// Waits for the row named Tablet and keeps it in entry for the taps below.
			Until(() => (entry = manager.deviceScroller.GetComponentsInChildren<DeviceEntry>().FirstOrDefault(e => e.deviceName.text == "Tablet")) != null);
			Assert.True(entry.buttonDelete.gameObject.activeSelf);

			Tap(entry, "Edit");
			// A padded two-letter name must be refused with an error dialog; the next name is
			// saved.
			entry.newName.text = " ab ";
			Tap(entry, "Save");
			ShownDialog("error").btn1.onClick.Invoke();
			entry.newName.text = "Old tablet";
			Tap(entry, "Save");
			// The first device list is loaded when the page opens, so a count of 2 means the
			// rename reloaded it. After the delete the count must reach 3.
			Until(() => !entry.editContainer.activeSelf && Sent("getDevices").Count == 2);
			Assert.Equal(new[] { "tablet-token Old tablet" }, Sent("renameDevice", "deviceToken", "name"));

			Tap(entry, "buttonDelete");
			ShownDialog("deleteDeviceTitle").btn1.onClick.Invoke();
			Until(() => Sent("getDevices").Count == 3);
			Assert.Equal(new[] { "tablet-token" }, Sent("deleteDevice", "deviceToken"));
			Assert.Empty(errors);
		}

		[Fact]
		public void SupportTicketsNeedAMailAndAMessageThenAreSentAndConfirmed()
		{
			// A subject's name in words, as the player's language has it (a heading's is in capitals).
			var i18n = Server.Model("i18n");
			// The localized text of key 11 becomes Payment, and the old model is put back at the
			// end.
			i18n["texts"]["11"] = "Payment";
			var oldI18n = Server.Set("models", "i18n", i18n);
			Start();
			Window.Show("support");
			var page = Find<SupportPage>();
			// Dropdown value 2 must show its caption at font size 32.
			page._categoryDropdown.value = 2;
			Assert.Equal(32, page._categoryDropdown.captionText.fontSize);
			page._inputMail.text = "player@example.com";
			// A mail without a message must be refused, then a message with a mail that has no @;
			// only the pair of both sends the ticket.
			Tap(page, "Send");
			ShownDialog("error").btn1.onClick.Invoke();
			page._inputMail.text = "player.example.com";
			page._inputMessage.text = "Help";
			Tap(page, "Send");
			ShownDialog("error").btn1.onClick.Invoke();
			page._inputMail.text = "player@example.com";
			Tap(page, "Send");
			Until(() => !Window.IsVisible());
			ShownDialog("support.page.ticket.title").btn1.onClick.Invoke();

			Window.Show("supportLB");
			var pageLB = Find<SupportPageLB>();
			// One frame lets the page build its list options before option 14 is picked.
			EngineLoop.RunFrames(1);
			Pick(pageLB._ddlCategories, 14);
			pageLB._inputMail.text = "player@example.com";
			pageLB._inputMessage.text = "Lost";
			Tap(pageLB, "Send");
			Until(() => !Window.IsVisible());
			ShownDialog("support.page.ticket.title");
			// The first page sent category 49 and subcategory 11 for dropdown value 2, and the
			// second page sent 52 and 51 for option 14.
			Assert.Equal(new[] { "player@example.com 49 11 Help", "player@example.com 52 51 Lost" }, Sent("requestSupport", "email", "category", "subcategory", "message"));
			Assert.Empty(errors);
			Server.Set("models", "i18n", oldI18n);
		}

		[Fact]
		public void BlockedAndUpdateRepliesShowTheirScreensWhichOpenTheirLinkAndQuit()
		{
			// Blocked from the start: the reply applies no models, and the Game scene is built without them.
			Server.Set("reply", "isBlocked", true);
			try
			{
				// The app is started with a condition to wait on: the Game scene active and the
				// blocked screen shown.
				Scenes.StartApp(Host.Scenes.BuildGame, () => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game" && Fullscreen.activeTag == "userBlocked");
			}
			finally
			{
				Server.Set("reply", "isBlocked", false);
			}
			// Each flag is set only after the name prompt is up, so the reply to the name check
			// that typing sets off carries it.
			foreach (var (flag, tag, url) in new[] { ("isBlocked", "userBlocked", "http://support.quadario.example/?productID=211"), ("needsUpdate", "updateWarning", "http://www.game-studio.example/bloody-war") })
			{
				Start();
				Until(() => Fullscreen.activeTag == "nameOrLogin");
				Server.Set("reply", flag, true);
				try
				{
					Find<NameOrLogin>().input.text = "Rookie";
					Until(() => Fullscreen.activeTag == tag);
				}
				finally
				{
					Server.Set("reply", flag, false);
				}
				// Tapping the screen must open its link and end the app.
				Tap(Fullscreen.GetComponentsInChildren<FullscreenWindow>().Single(w => w.tag == tag));
				Assert.Equal(url, Application.openedUrls.Last());
				Assert.True(EngineLoop.quit);
			}
			Assert.Empty(errors);
		}

		/// <summary>For a player who has a name (the name prompt comes back with each change of a nameless player).</summary>
		[Fact]
		public void TheBackKeyClosesLayersInOrderThenOpensTheMenuWhoseButtonsNavigateAndLogOut()
		{
			SetUser(user => user["name"] = "Rookie");
			Start();
			// One back press: Escape released, then a single engine frame.
			Action back = () =>
			{
				Input.ReleaseKey(KeyCode.Escape);
				EngineLoop.Frame();
			};
			// With nothing open, back opens the menu.
			back();
			var menu = Find<MenuPage>();
			Assert.True(menu.gameObject.activeInHierarchy);
			Tap(menu, "Profile");
			var profile = Find<ProfilePagesController>();
			Assert.True(profile.profilePage.gameObject.activeInHierarchy);
			// The profile page closes first, then the window, then the menu.
			back();
			Assert.False(Fullscreen.IsVisible());
			Assert.True(Window.IsVisible());
			back();
			Assert.False(Window.IsVisible());
			back();

			Tap(menu, "settings");
			Assert.True(Find<SettingsPage>().gameObject.activeInHierarchy);
			Tap(menu, "Achievements");
			Assert.True(profile.achievementsPage.activeInHierarchy);
			Tap(menu, "facebook");
			Tap(menu, "Imprint");
			Tap(menu, "Legal");
			// The facebook, Imprint and Legal taps must have opened their three links in that
			// order.
			Assert.Equal(new[] { "https://www.facebook.com/examplegamestudio/?fref=ts", "http://www.game-studio.example/imprint", "http://www.game-studio.example/imprint/#Terms" }, Application.openedUrls.TakeLast(3));

			var game = GameController.instance;
			// Each toggle must show one of map and town and hide the other.
			game.ToggleMap();
			Until(() => game.map.gameObject.activeSelf && !game.town.gameObject.activeSelf);
			game.ToggleMap();
			Until(() => game.town.gameObject.activeSelf && !game.map.gameObject.activeSelf);

			Tap(menu, "Logout");
			Until(() => EngineLoop.quit);
			// Logout must send logoutUser exactly once and end the app.
			Assert.Single(Sent("logoutUser"));
			Assert.Empty(errors);
		}
	}
}
