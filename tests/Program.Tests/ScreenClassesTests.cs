/*
 * Drives screens of the Game scene through their controllers' handlers and checks both the
 * requests sent and what the UI shows. SetModel and SetResult change the server's models or its
 * canned replies and put an undo step at the front of _restore. Dispose, which xUnit calls after
 * every test, runs those steps newest first, so stacked changes unwind in reverse order. Tests
 * call SetModel before Start so that the freshly started app loads the changed models. Sent waits
 * until a request with a given action appears after a count taken with RequestCount, then returns
 * the newest such request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types;
using GameServer;
using prefabs;
using prefabs.profile;
using scene;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// The screens of issue 5 in the Game scene's UI, driven through their handlers against the
	/// server stand-in. Each test puts back the server state it changed.
	/// </summary>
	[Collection("Engine")]
	public class ScreenClassesTests : IDisposable
	{
		const string IMAGE = "1.1.11.12.0.0.0.0.0.1";

		/// <summary>
		/// Undo steps, newest first; Dispose runs them in this order.
		/// </summary>
		readonly List<Action> _restore = new List<Action>();

		// ==[ scene ]==========================================================

		static OverlayController _overlay => UiController.overlay;

		/// <summary>The host's Game scene's fullscreen window of the tag.</summary>
		static T Window<T>(string tag) where T : Component
		{
			// Single throws unless exactly one child carries the tag; the component is then
			// fetched from that child.
			return _overlay.fullscreenWindow.transform.Cast<Transform>().Single(t => t.CompareTag(tag)).GetComponent<T>();
		}

		/// <summary>
		/// A fresh start, as a new process has it (nothing waits for the UI, no resources loaded),
		/// with the avatar items in the constants and a full avatar image on the user.
		/// </summary>
		void Start()
		{
			// The field is private, so reflection is used; a null target works because the field
			// is static.
			typeof(ResourceHolder).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			// Two avatars with their pants, shirt and vest: male ids 1, 11, 12, 13 and female ids
			// 2, 21, 22, 23. Only the vests, 13 and 23, carry a price of 50.
			SetModel("con", con => con["avatarItems"] = JsonNode.Parse(
				"{\"1\":{\"id\":1,\"sex\":\"male\",\"slot\":\"avatar\",\"slotID\":1},\"2\":{\"id\":2,\"sex\":\"female\",\"slot\":\"avatar\",\"slotID\":1}," +
				"\"11\":{\"id\":11,\"sex\":\"male\",\"slot\":\"pants\",\"slotID\":1},\"12\":{\"id\":12,\"sex\":\"male\",\"slot\":\"shirt\",\"slotID\":1}," +
				"\"13\":{\"id\":13,\"sex\":\"male\",\"slot\":\"vest\",\"slotID\":1,\"price\":50},\"21\":{\"id\":21,\"sex\":\"female\",\"slot\":\"pants\",\"slotID\":1}," +
				"\"22\":{\"id\":22,\"sex\":\"female\",\"slot\":\"shirt\",\"slotID\":1},\"23\":{\"id\":23,\"sex\":\"female\",\"slot\":\"vest\",\"slotID\":1,\"price\":50}}"));
			SetModel("user", user =>
			{
				user["name"] = "Me";
				user["image"] = IMAGE;
				// The user owns the male avatar 1, pants 11 and shirt 12.
				user["avatarItems"] = JsonNode.Parse("{\"1\":true,\"11\":true,\"12\":true}");
			});
			Scenes.StartApp(Host.Scenes.BuildGame);
			// One frame lets the scene's start-up code run before the test touches the UI.
			EngineLoop.Frame();
		}

		/// <summary>Changes a model of the server stand-in, newer than the one the client holds.</summary>
		void SetModel(string name, Action<JsonObject> change)
		{
			var model = Server.Model(name).AsObject();
			// A deep copy is taken before change edits the model in place, so the undo has the old
			// content.
			var old = model.DeepClone();
			change(model);
			// A higher version makes the client take this model instead of ignoring it as stale.
			model["version"] = (int)model["version"] + 1;
			Server.Set("models", name, model);
			_restore.Insert(0, () =>
			{
				// The restored model also gets a version above the server's current one; with its
				// old version the client would treat it as stale and keep the changed model.
				old["version"] = (int)Server.Model(name)["version"] + 1;
				Server.Set("models", name, old);
			});
		}

		void SetResult(string action, string json)
		{
			// Server.Set returns the previous reply, which the undo step writes back.
			var old = Server.Set("results", action, JsonNode.Parse(json));
			_restore.Insert(0, () => Server.Set("results", action, old));
		}

		/// <summary>Puts the server back.</summary>
		public void Dispose()
		{
			_restore.ForEach(a => a());
		}

		static int RequestCount()
		{
			return Server.Requests().Count;
		}

		static ReceivedRequest Sent(int since, string action)
		{
			// The action is passed as the message so a failed wait names the missing request.
			Assert.True(EngineLoop.RunUntil(() => Server.Requests().Skip(since).Any(r => r.action == action), 10), action);
			return Server.Requests().Skip(since).Last(r => r.action == action);
		}

		static void RunUntil(Func<bool> condition)
		{
			Assert.True(EngineLoop.RunUntil(condition, 10));
		}

		// ==[ profile ]========================================================

		static ProfilePagesController _profile => Window<ProfilePagesController>("profile");

		[Fact]
		public void AchievementsFromTheMenuListTheOwnAndAreMarkedReadAndMedalsFollowTheIteration()
		{
			// Iteration 3, one unread achievement, and two achievements: 4 at stage 2 and 5 at
			// stage 0.
			SetModel("user", user =>
			{
				user["iteration"] = 3;
				user["numUnreadAchievements"] = 1;
				user["achievements"] = JsonNode.Parse("{\"4\":{\"acvID\":4,\"stage\":2},\"5\":{\"acvID\":5,\"stage\":0}}");
			});
			Start();

			int since = RequestCount();
			// Opening the achievements page from the menu must send markAchievementsRead.
			_overlay.ShowFullscreen<ProfilePagesController>("profile", p => p.ShowAchievements());
			Sent(since, "markAchievementsRead");
			Assert.True(_profile.achievementsPage.activeInHierarchy);
			Assert.False(_profile.profilePage.gameObject.activeSelf);
			// Of the two achievements, exactly one row is shown.
			Assert.Single(_profile.achievementsContainer.GetComponentsInChildren<ProfileAchievement>());

			_profile.ShowMedals();
			var medals = _profile.medalsPage.medalsContainer.GetComponentsInChildren<Medal>();
			Assert.Equal(23, medals.Length);
			// With iteration 3, medals 0, 1 and 2 are fully opaque and the other 20 of the 23 are
			// not.
			Assert.Equal(new[] { 0, 1, 2 }, medals.Where(m => m.GetComponent<CanvasGroup>().alpha == 1).Select(m => m.medalID));
		}

		// ==[ avatar ]=========================================================

		AvatarPageController OpenAvatar()
		{
			Start();
			UserHelpers.DisplayProfile(Models.user);
			_profile.profilePage.ShowAvatar();
			// The rows of the profile's first showing go at the frame's end.
			EngineLoop.Frame();
			Assert.True(_profile.avatarPage.gameObject.activeInHierarchy);
			return _profile.avatarPage;
		}

		static AvatarItemController Item(Component box, int id)
		{
			// true includes inactive items, so hidden items, such as those of the other sex, can
			// be found too.
			return box.GetComponentsInChildren<AvatarItemController>(true).Single(i => i.item.id == id);
		}

		static JsonNode BuyAndSave(AvatarPageController page)
		{
			int since = RequestCount();
			page.OnBuyAndSaveClicked();
			// Buying and saving first asks for confirmation in the overlay dialog, and btn1
			// confirms it.
			RunUntil(() => _overlay.dialog.gameObject.activeSelf);
			_overlay.dialog.btn1.onClick.Invoke();
			// The request's params field holds the outfit and price as JSON.
			return JsonNode.Parse(Sent(since, "setAvatarItems").fields["params"]);
		}

		[Fact]
		public void APickedItemGoesIntoTheCartAndBuyAndSaveSendsTheOutfitWithItsPrice()
		{
			var page = OpenAvatar();
			var vest = Item(page.itemBox, 13);
			Assert.True(vest.gameObject.activeSelf);
			Assert.True(vest.priceBox.activeSelf);
			// The female pants are hidden while the avatar is male.
			Assert.False(Item(page.itemBox, 21).gameObject.activeSelf);
			// The owned pants 11 are shown as worn.
			Assert.True(Item(page.itemBox, 11).activeIndicator.activeSelf);

			// Tapping the unowned vest wears it and puts it into the cart, so the cart's price
			// becomes its 50.
			vest.OnClick();
			Assert.True(vest.activeIndicator.activeSelf);
			Assert.Single(page.cartItemList.GetComponentsInChildren<CartItemController>());
			Assert.Equal("50", page.itemPrice.text);

			var sent = BuyAndSave(page);
			// The outfit is the owned avatar, pants and shirt plus the bought vest; the order is
			// not fixed, so it is sorted.
			Assert.Equal(new[] { 1, 11, 12, 13 }, sent["avatarItems"].AsArray().Select(n => (int)n).OrderBy(i => i));
			Assert.Equal(50, (int)sent["coinPrice"]);
		}

		[Fact]
		public void ChangingToTheOtherSexSwapsEachWornItemForItsCounterpart()
		{
			var page = OpenAvatar();
			// The vest goes into the cart first, so the swap also covers a worn item that is not
			// owned yet.
			Item(page.itemBox, 13).OnClick();
			page.ShowAvatarChange();
			var female = Item(page.avatarChange, 2);
			Assert.True(female.gameObject.activeSelf);
			// The current male avatar 1 is marked as active in the avatar choice.
			Assert.True(Item(page.avatarChange, 1).activeIndicator.activeSelf);

			// Choosing the female avatar swaps each worn item for the female one of the same slot:
			// 11 to 21, 12 to 22 and 13 to 23.
			female.OnClick();
			Assert.True(page.avatarBuildContainer.activeSelf);
			Assert.True(Item(page.itemBox, 23).activeIndicator.activeSelf);
			Assert.False(Item(page.itemBox, 13).gameObject.activeSelf);
			// The worn shirt, with no owned female one to go back to, stays on when tapped.
			Item(page.itemBox, 22).OnClick();
			Assert.True(Item(page.itemBox, 22).activeIndicator.activeSelf);
			var sent = BuyAndSave(page);
			// The sent outfit is the female avatar and her three swapped items.
			Assert.Equal(new[] { 2, 21, 22, 23 }, sent["avatarItems"].AsArray().Select(n => (int)n).OrderBy(i => i));
		}

		// ==[ battle report ]==================================================

		[Fact]
		public void ABattleReportFromTheFeedbackQueueShowsTheBattleAndClosingMovesTheQueueOn()
		{
			Start();
			var report = _overlay.battleReport;
			// Battle 42, won by the defender, who is the user. The attacker started with 10
			// troopers and 4 engineers and ended with 3 troopers. The loot is money only.
			Server.AddEvent("{\"$type\":\"battleReportEvent\",\"battle\":{\"battleID\":42,\"sectorID\":1,\"winner\":\"defender\"," +
				"\"attacker\":{\"$type\":\"npc\"},\"defender\":{\"$type\":\"userProfile\",\"userID\":1001,\"name\":\"Me\",\"image\":\"" + IMAGE + "\"}," +
				"\"battle\":{\"attacker\":{\"startUnits\":{\"trooper\":10,\"engineer\":4},\"endUnits\":{\"trooper\":3}}," +
				"\"defender\":{\"startUnits\":{\"trooper\":5},\"endUnits\":{\"trooper\":5}},\"medEvac\":2,\"rankPoints\":12,\"loot\":{\"money\":300}}}}");
			// The queued event goes out with the refresh's reply and reaches the battle report.
			new Refresh().Run();
			RunUntil(() => report.battleID == 42);

			// The report waits in the feedback queue until Next shows it.
			_overlay.feedback.Next();
			Assert.Equal("battleReport", _overlay.fullscreenWindow.activeTag);
			Assert.True(report.gameObject.activeInHierarchy);
			Assert.Equal(Models.i18n.Get("win"), report.headline.text);
			Assert.Equal(Models.i18n.Get("npc"), report.attackerName.text);
			// Each row shows end over start units; the engineers are missing from endUnits and so
			// show as 0/4.
			Assert.Equal(new[] { "3/10", "0/4" }, report.attackerUnits.GetComponentsInChildren<RemainingUnit>().Select(u => u.unitNumbers.text));
			Assert.Equal(new[] { "5/5" }, report.defenderUnits.GetComponentsInChildren<RemainingUnit>().Select(u => u.unitNumbers.text));
			Assert.Equal("300", report.money.value.text);
			// The loot holds no oil, so the oil row is hidden.
			Assert.False(report.oil.gameObject.activeSelf);
			Assert.Equal("12", report.rankPoints.text);
			Assert.Equal("2", report.medEvac.text);

			// Popups queued meanwhile (by controllers of earlier scenes, too) come next.
			int queued = _overlay.feedback.queueContainer.transform.childCount;
			report.OnCloseClicked();
			Assert.Equal(string.Empty, _overlay.fullscreenWindow.activeTag);
			Assert.False(_overlay.fullscreenWindow.IsVisible());
			// Closing moves the queue on by one popup, but never below zero.
			Assert.Equal(Math.Max(queued - 1, 0), _overlay.feedback.queueContainer.transform.childCount);
			// The feedback stays visible only if a queued popup was there to show next.
			Assert.Equal(queued > 0, _overlay.feedback.gameObject.activeSelf);
		}

		// ==[ chat ]===========================================================

		[Fact]
		public void ChatSendsAndShowsReceivedMessagesAndWithoutGlobalChatUsesTheGroupChannel()
		{
			Start();
			var chat = GameController.instance.chatOverlay;
			var buildingMenu = UiController.headUpDisplay.buildingMenu.transform;
			// The building menu moves from -375 up to -150 while the chat is open.
			Assert.Equal(-375, buildingMenu.localPosition.y);

			chat.ToggleChat();
			Assert.True(chat.IsOpen());
			Assert.Equal(-150, buildingMenu.localPosition.y);

			// The chat's rows show every received message, the newest last.
			foreach (var (id, text) in new[] { (3, "first"), (4, "second"), (5, "hi") })
				Server.AddEvent("{\"$type\":\"chatMessageEvent\",\"message\":{\"chatType\":\"global\",\"messageID\":" + id + ",\"message\":\"" + text + "\"," +
					"\"dt\":\"2026-01-01T10:00:0" + id + "Z\",\"writer\":{\"$type\":\"user\",\"userID\":1002,\"name\":\"Rival\"}}}");
			int since = RequestCount();
			chat.input.text = "hello";
			chat.Send();
			var sent = Sent(since, "sendChatMessage");
			Assert.Equal("global", sent.fields["type"]);
			Assert.Equal("hello", sent.fields["message"]);
			// The input is cleared after sending, and the rows are built from the received
			// messages.
			RunUntil(() => chat.input.text == string.Empty && chat.messageScroller.GetComponentsInChildren<ChatWindowMessage>().Any());
			var rows = chat.messageScroller.GetComponentsInChildren<ChatWindowMessage>();
			// The rows are in the order received, oldest first.
			Assert.Equal(new[] { "first", "second", "hi" }, rows.Select(m => m.message.text));
			var shown = rows.Last();
			Assert.Equal("Rival", shown.writerName.text);

			shown.OnReportClicked();
			// Reporting the newest row sends its messageID, 5.
			Assert.Equal("5", Sent(since, "reportGlobalChatMessage").fields["messageID"]);

			Settings.CHAT_GLOBAL.SetValue(false);
			// With global chat turned off, the global tab is hidden, and sending then goes to the
			// group channel.
			RunUntil(() => !chat.globalTab.activeSelf);
			since = RequestCount();
			chat.input.text = "team";
			chat.Send();
			Assert.Equal("group", Sent(since, "sendChatMessage").fields["type"]);
		}

		// ==[ group ]==========================================================

		[Fact]
		public void MyGroupChangesAMembersRankAndLeavingClosesTheWindow()
		{
			SetModel("group", g =>
			{
				// Each field of the parsed group is copied into the server's group model. ToList
				// copies the entries before the loop changes anything, and DeepClone is needed
				// because a JsonNode can belong to only one parent.
				foreach (var e in JsonNode.Parse("{\"groupID\":7,\"name\":\"Wolves\",\"tag\":\"WLF\",\"image\":\"1.1.1\",\"numMembers\":2,\"motd\":\"\",\"profileText\":\"\"," +
					"\"userRights\":31,\"numUnreadApplications\":1,\"members\":{\"1001\":{\"userID\":1001,\"name\":\"Me\",\"image\":\"" + IMAGE + "\",\"groupRank\":1}," +
					"\"1003\":{\"userID\":1003,\"name\":\"Mia\",\"image\":\"" + IMAGE + "\",\"groupRank\":3}}}").AsObject().ToList())
					g[e.Key] = e.Value.DeepClone();
			});
			Start();
			var group = Window<GroupPagesController>("group");
			var page = group.myGroupPage;

			int since = RequestCount();
			_overlay.ShowFullscreen("group");
			// Opening the group window with one unread application sends markApplicationsRead.
			Sent(since, "markApplicationsRead");
			Assert.True(page.gameObject.activeInHierarchy);
			// Rows are keyed by the shown name, which also checks that the order is the user
			// first, then Mia.
			var rows = page.membersContainer.GetComponentsInChildren<GroupMember>().ToDictionary(m => m.memberName.text);
			Assert.Equal(new[] { "Me", "Mia" }, rows.Keys);

			// Mia's row opens the member editor, which offers no leaving for another member.
			rows["Mia"].memberAction.onClick.Invoke();
			Assert.True(page.memberEditor.activeSelf);
			Assert.False(page.leaveGroup.gameObject.activeSelf);
			page.PromoteMember();
			var rank = Sent(since, "changeMemberRank");
			Assert.Equal("1003", rank.fields["userID"]);
			// Promoting Mia moves her from rank 3 to rank 2.
			Assert.Equal("2", rank.fields["newRank"]);

			// On the user's own row, leaving is offered and promoting is not.
			rows["Me"].memberAction.onClick.Invoke();
			Assert.True(page.leaveGroup.gameObject.activeSelf);
			Assert.False(page.promote.gameObject.activeSelf);
			page.LeaveGroup();
			// Leaving asks for confirmation first; only after btn1 is leaveGroup sent, and the
			// window then closes.
			RunUntil(() => _overlay.dialog.gameObject.activeSelf);
			_overlay.dialog.btn1.onClick.Invoke();
			Sent(since, "leaveGroup");
			RunUntil(() => !_overlay.fullscreenWindow.IsVisible());
		}

		// ==[ PIN and credentials ]============================================

		[Fact]
		public void AnActivePinShowsThePinWindowWhichAddsTheDevice()
		{
			// The initApp reply says a PIN is active, which brings up the PIN window right after
			// start.
			SetResult("initApp", "{\"hasActivePin\":true}");
			Start();
			var pin = Window<EnterPin>("enterPin");
			RunUntil(() => _overlay.fullscreenWindow.activeTag == "enterPin");

			int since = RequestCount();
			// The surrounding spaces are trimmed, so the request carries 4711 alone.
			pin.pinInput.text = " 4711 ";
			pin.OnSubmitClicked();
			Assert.Equal("4711", Sent(since, "addDeviceWithPin").fields["pin"]);
			RunUntil(() => !_overlay.fullscreenWindow.IsVisible());
		}

		[Fact]
		public void CredentialsWithAPasswordAreCreatedAndWithoutOneOnlyTheEmailIsAdded()
		{
			Start();
			var window = Window<AddCredentialsWindow>("addCredentials");
			// true finds the settings entry even while its window is inactive.
			var setting = UiController.content.window.content.GetComponentInChildren<WebAccountSettingEntity>(true);

			int since = RequestCount();
			setting.OnButtonClicked();
			Assert.Equal("addCredentials", _overlay.fullscreenWindow.activeTag);
			window.emailInput.text = "me@example.org";
			window.passwordInput.text = "secret";
			window.OnSubmitClicked();
			// With a password given, createCredentials is sent with both email and password.
			var created = Sent(since, "createCredentials");
			Assert.Equal("me@example.org", created.fields["email"]);
			Assert.Equal("secret", created.fields["password"]);
			RunUntil(() => !_overlay.fullscreenWindow.IsVisible());

			// The window is opened again and no password is typed; the earlier one is not sent
			// again.
			setting.OnButtonClicked();
			window.emailInput.text = "me@example.org";
			window.OnSubmitClicked();
			var added = Sent(since, "addCredentials");
			Assert.Equal("me@example.org", added.fields["email"]);
			// Without a password, addCredentials is sent with no password field at all.
			Assert.False(added.fields.ContainsKey("password"));
		}
	}
}
