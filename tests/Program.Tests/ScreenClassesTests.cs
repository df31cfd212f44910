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

		static GameObject _prefabs, _root;
		static OverlayController _overlay;
		static GameController _game;
		readonly List<Action> _restore = new List<Action>();

		// ==[ scene ]==========================================================

		/// <summary>
		/// A component on a new child, its unset public references filled as the scene holds them:
		/// objects and engine components as children, a component of an enclosing object by that
		/// object, the project's components down to depth, prefabs under an inactive holder.
		/// </summary>
		static T Make<T>(GameObject parent, string name, int depth, string tag = "Untagged") where T : Component
		{
			return (T)Make(typeof(T), parent, name, depth, tag);
		}

		static Component Make(Type type, GameObject parent, string name, int depth, string tag = "Untagged")
		{
			var go = new GameObject(name) { tag = tag };
			go.transform.SetParent(parent.transform, false);
			var component = go.GetComponent(type) ?? go.AddComponent(type);
			for (var t = type; t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					var ft = f.FieldType;
					if (f.GetValue(component) != null)
						continue;
					var at = f.Name.ToLower().Contains("prefab") ? _prefabs : go;
					if (ft == typeof(GameObject))
					{
						var child = new GameObject(f.Name);
						child.transform.SetParent(at.transform, false);
						f.SetValue(component, child);
					}
					else if (ft.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(ft.GetElementType()))
						f.SetValue(component, Array.CreateInstance(ft.GetElementType(), 0));
					else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
					{
						Component up = null;
						for (var p = go.transform.parent; p != null && up == null; p = p.parent)
							up = p.gameObject.GetComponent(ft);
						if (up == null && (ft.Assembly == typeof(GameObject).Assembly || depth > 0))
							up = Make(ft, at, f.Name, depth - 1);
						f.SetValue(component, up);
					}
				}
			return component;
		}

		static Sprite[] Sprites(int count)
		{
			return Enumerable.Range(0, count).Select(i => new Sprite { name = i.ToString() }).ToArray();
		}

		/// <summary>
		/// The Game scene's UI (overlay with fullscreen windows, dialog and feedback; head-up
		/// display), the resources and a GameController whose battle is not running; more adds
		/// the screens under test.
		/// </summary>
		static Action Game(Action<GameObject> more)
		{
			return () =>
			{
				_prefabs = new GameObject("Prefabs");
				_prefabs.SetActive(false);
				_root = new GameObject("UI");
				_root.SetActive(false);
				var resources = Make<ResourceHolder>(_root, "Resources", 0);
				resources.ranks = Sprites(6);
				resources.groupMemberStatus = Sprites(3);
				_game = Make<GameController>(_prefabs, "Game", 0);
				_game.battle = Make<battle.BattleController>(_game.gameObject, "Battle", 2);
				foreach (Transform kind in _game.battle.transform)
					foreach (Transform view in kind)
						view.gameObject.SetActive(false);
				GameController.instance = _game;

				var ui = _root.AddComponent<UiController>();
				_overlay = ui._overlay = Make<OverlayController>(_root, "Overlay", 0);
				_overlay.fullscreenWindow = Make<FullscreenWindowController>(_overlay.gameObject, "Fullscreen", 0);
				_overlay.dialog = Make<Dialog>(_overlay.gameObject, "Dialog", 0);
				_overlay.feedback = Make<FeedbackController>(_overlay.gameObject, "Feedback", 2);
				foreach (var c in new Component[] { _overlay.fullscreenWindow, _overlay.dialog, _overlay.feedback })
					c.gameObject.SetActive(false);
				ui._headUpDisplay = Make<HeadUpDisplayController>(_root, "HUD", 1);
				ui._headUpDisplay.buildingMenu.gameObject.SetActive(false);
				more(_root);
				_root.SetActive(true);
			};
		}

		static T Window<T>(string tag, int depth = 4) where T : Component
		{
			var window = Make<T>(_overlay.fullscreenWindow.gameObject, tag, depth, tag);
			window.gameObject.SetActive(false);
			return window;
		}

		/// <summary>
		/// A fresh start, as a new process has it (nothing waits for the UI, no resources loaded),
		/// with the avatar items in the constants and a full avatar image on the user.
		/// </summary>
		void Start(Action<GameObject> more)
		{
			typeof(UiController).GetField("_initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			typeof(ResourceHolder).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			SetModel("con", con => con["avatarItems"] = JsonNode.Parse(
				"{\"1\":{\"id\":1,\"sex\":\"male\",\"slot\":\"avatar\",\"slotID\":1},\"2\":{\"id\":2,\"sex\":\"female\",\"slot\":\"avatar\",\"slotID\":1}," +
				"\"11\":{\"id\":11,\"sex\":\"male\",\"slot\":\"pants\",\"slotID\":1},\"12\":{\"id\":12,\"sex\":\"male\",\"slot\":\"shirt\",\"slotID\":1}," +
				"\"13\":{\"id\":13,\"sex\":\"male\",\"slot\":\"vest\",\"slotID\":1,\"price\":50},\"21\":{\"id\":21,\"sex\":\"female\",\"slot\":\"pants\",\"slotID\":1}," +
				"\"22\":{\"id\":22,\"sex\":\"female\",\"slot\":\"shirt\",\"slotID\":1},\"23\":{\"id\":23,\"sex\":\"female\",\"slot\":\"vest\",\"slotID\":1,\"price\":50}}"));
			SetModel("user", user =>
			{
				user["name"] = "Me";
				user["image"] = IMAGE;
				user["avatarItems"] = JsonNode.Parse("{\"1\":true,\"11\":true,\"12\":true}");
			});
			Scenes.StartApp(Game(more));
			EngineLoop.Frame();
		}

		/// <summary>Changes a model of the server stand-in, newer than the one the client holds.</summary>
		void SetModel(string name, Action<JsonObject> change)
		{
			var model = Server.Model(name).AsObject();
			var old = model.DeepClone();
			change(model);
			model["version"] = (int)model["version"] + 1;
			Server.Set("models", name, model);
			_restore.Insert(0, () =>
			{
				old["version"] = (int)Server.Model(name)["version"] + 1;
				Server.Set("models", name, old);
			});
		}

		void SetResult(string action, string json)
		{
			var old = Server.Set("results", action, JsonNode.Parse(json));
			_restore.Insert(0, () => Server.Set("results", action, old));
		}

		/// <summary>Takes the scene's listeners off the static events, then puts the server back.</summary>
		public void Dispose()
		{
			if (_root)
				_root.SetActive(false);
			_root = null;
			GameController.instance = null;
			typeof(ResourceHolder).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			_restore.ForEach(a => a());
		}

		static int RequestCount()
		{
			return Server.Requests().Count;
		}

		static ReceivedRequest Sent(int since, string action)
		{
			Assert.True(EngineLoop.RunUntil(() => Server.Requests().Skip(since).Any(r => r.action == action), 10), action);
			return Server.Requests().Skip(since).Last(r => r.action == action);
		}

		static void RunUntil(Func<bool> condition)
		{
			Assert.True(EngineLoop.RunUntil(condition, 10));
		}

		// ==[ profile ]========================================================

		static ProfilePagesController _profile;

		static void ProfileWindow(GameObject root)
		{
			_profile = Window<ProfilePagesController>("profile");
			_profile.medalsPage.medalPrefab.gameObject.AddComponent<CanvasGroup>();
			_profile.avatarPage.cartItemList.cartItemPrefab.gameObject.SetActive(false);
			_profile.achievementPrefab.gameObject.AddComponent<Image>();
			_profile.profilePage.acvPrefab.gameObject.AddComponent<Image>();
		}

		[Fact]
		public void AnotherUsersProfileOpensAndAddingTheFriendShowsTheStatusTheServerReturns()
		{
			SetResult("getUser", "{\"user\":{\"$type\":\"userProfile\",\"userID\":1002,\"name\":\"Rival\",\"image\":\"" + IMAGE + "\",\"rank\":1,\"latestAchievements\":[],\"friendStatus\":\"none\",\"iteration\":2}}");
			SetResult("addFriend", "{\"user\":{\"$type\":\"userProfile\",\"userID\":1002,\"name\":\"Rival\",\"image\":\"" + IMAGE + "\",\"rank\":1,\"latestAchievements\":[],\"friendStatus\":\"pending\",\"iteration\":2}}");
			Start(ProfileWindow);
			var page = _profile.profilePage;

			UserHelpers.DisplayProfile(1002);
			RunUntil(() => _overlay.fullscreenWindow.activeTag == "profile");
			Assert.True(page.gameObject.activeInHierarchy);
			Assert.Equal("Rival", page.usernameText.text);
			Assert.True(page.addFriend.gameObject.activeSelf);
			Assert.False(page.removeFriend.gameObject.activeSelf);

			int since = RequestCount();
			page.AddFriend();
			Assert.Equal("1002", Sent(since, "addFriend").fields["userID"]);
			RunUntil(() => page.removeFriend.gameObject.activeSelf);
			Assert.Equal("pending", _profile.user.friendStatus);
			Assert.Equal(Models.i18n.Get("profile.acceptFriend"), page.addFriendText.text);
		}

		[Fact]
		public void AchievementsFromTheMenuListTheOwnAndAreMarkedReadAndMedalsFollowTheIteration()
		{
			SetModel("user", user =>
			{
				user["iteration"] = 3;
				user["numUnreadAchievements"] = 1;
				user["achievements"] = JsonNode.Parse("{\"4\":{\"acvID\":4,\"stage\":2},\"5\":{\"acvID\":5,\"stage\":0}}");
			});
			Start(ProfileWindow);

			int since = RequestCount();
			_overlay.ShowFullscreen<ProfilePagesController>("profile", p => p.ShowAchievements());
			Sent(since, "markAchievementsRead");
			Assert.True(_profile.achievementsPage.activeInHierarchy);
			Assert.False(_profile.profilePage.gameObject.activeSelf);
			Assert.Single(_profile.achievementsContainer.GetComponentsInChildren<ProfileAchievement>());

			_profile.ShowMedals();
			var medals = _profile.medalsPage.medalsContainer.GetComponentsInChildren<Medal>();
			Assert.Equal(23, medals.Length);
			Assert.Equal(new[] { 0, 1, 2 }, medals.Where(m => m.GetComponent<CanvasGroup>().alpha == 1).Select(m => m.medalID));
		}

		// ==[ avatar ]=========================================================

		AvatarPageController OpenAvatar()
		{
			Start(ProfileWindow);
			UserHelpers.DisplayProfile(Models.user);
			_profile.profilePage.ShowAvatar();
			// The rows of the profile's first showing go at the frame's end.
			EngineLoop.Frame();
			Assert.True(_profile.avatarPage.gameObject.activeInHierarchy);
			return _profile.avatarPage;
		}

		static AvatarItemController Item(Component box, int id)
		{
			return box.GetComponentsInChildren<AvatarItemController>(true).Single(i => i.item.id == id);
		}

		static JsonNode BuyAndSave(AvatarPageController page)
		{
			int since = RequestCount();
			page.OnBuyAndSaveClicked();
			RunUntil(() => _overlay.dialog.gameObject.activeSelf);
			_overlay.dialog.btn1.onClick.Invoke();
			return JsonNode.Parse(Sent(since, "setAvatarItems").fields["params"]);
		}

		[Fact]
		public void APickedItemGoesIntoTheCartAndBuyAndSaveSendsTheOutfitWithItsPrice()
		{
			var page = OpenAvatar();
			var vest = Item(page.itemBox, 13);
			Assert.True(vest.gameObject.activeSelf);
			Assert.True(vest.priceBox.activeSelf);
			Assert.False(Item(page.itemBox, 21).gameObject.activeSelf);
			Assert.True(Item(page.itemBox, 11).activeIndicator.activeSelf);

			vest.OnClick();
			Assert.True(vest.activeIndicator.activeSelf);
			Assert.Single(page.cartItemList.GetComponentsInChildren<CartItemController>());
			Assert.Equal("50", page.itemPrice.text);

			var sent = BuyAndSave(page);
			Assert.Equal(new[] { 1, 11, 12, 13 }, sent["avatarItems"].AsArray().Select(n => (int)n).OrderBy(i => i));
			Assert.Equal(50, (int)sent["coinPrice"]);
		}

		[Fact]
		public void ChangingToTheOtherSexSwapsEachWornItemForItsCounterpart()
		{
			var page = OpenAvatar();
			Item(page.itemBox, 13).OnClick();
			page.ShowAvatarChange();
			var female = Item(page.avatarChange, 2);
			Assert.True(female.gameObject.activeSelf);
			Assert.True(Item(page.avatarChange, 1).activeIndicator.activeSelf);

			female.OnClick();
			Assert.True(page.avatarBuildContainer.activeSelf);
			Assert.True(Item(page.itemBox, 23).activeIndicator.activeSelf);
			Assert.False(Item(page.itemBox, 13).gameObject.activeSelf);
			var sent = BuyAndSave(page);
			Assert.Equal(new[] { 2, 21, 22, 23 }, sent["avatarItems"].AsArray().Select(n => (int)n).OrderBy(i => i));
		}

		// ==[ battle report ]==================================================

		[Fact]
		public void ABattleReportFromTheFeedbackQueueShowsTheBattleAndClosingMovesTheQueueOn()
		{
			BattleReport report = null;
			Start(root => report = _overlay.battleReport = Window<BattleReport>("battleReport", 3));
			Server.AddEvent("{\"$type\":\"battleReportEvent\",\"battle\":{\"battleID\":42,\"sectorID\":1,\"winner\":\"defender\"," +
				"\"attacker\":{\"$type\":\"npc\"},\"defender\":{\"$type\":\"userProfile\",\"userID\":1001,\"name\":\"Me\",\"image\":\"" + IMAGE + "\"}," +
				"\"battle\":{\"attacker\":{\"startUnits\":{\"trooper\":10,\"engineer\":4},\"endUnits\":{\"trooper\":3}}," +
				"\"defender\":{\"startUnits\":{\"trooper\":5},\"endUnits\":{\"trooper\":5}},\"medEvac\":2,\"rankPoints\":12,\"loot\":{\"money\":300}}}}");
			new Refresh().Run();
			RunUntil(() => report.battleID == 42);

			_overlay.feedback.Next();
			Assert.Equal("battleReport", _overlay.fullscreenWindow.activeTag);
			Assert.True(report.gameObject.activeInHierarchy);
			Assert.Equal(Models.i18n.Get("win"), report.headline.text);
			Assert.Equal(Models.i18n.Get("npc"), report.attackerName.text);
			Assert.Equal(new[] { "3/10", "0/4" }, report.attackerUnits.GetComponentsInChildren<RemainingUnit>().Select(u => u.unitNumbers.text));
			Assert.Equal(new[] { "5/5" }, report.defenderUnits.GetComponentsInChildren<RemainingUnit>().Select(u => u.unitNumbers.text));
			Assert.Equal("300", report.money.value.text);
			Assert.False(report.oil.gameObject.activeSelf);
			Assert.Equal("12", report.rankPoints.text);
			Assert.Equal("2", report.medEvac.text);

			// Popups queued meanwhile (by controllers of earlier scenes, too) come next.
			int queued = _overlay.feedback.queueContainer.transform.childCount;
			report.OnCloseClicked();
			Assert.Equal(string.Empty, _overlay.fullscreenWindow.activeTag);
			Assert.False(_overlay.fullscreenWindow.IsVisible());
			Assert.Equal(Math.Max(queued - 1, 0), _overlay.feedback.queueContainer.transform.childCount);
			Assert.Equal(queued > 0, _overlay.feedback.gameObject.activeSelf);
		}

		// ==[ chat ]===========================================================

		[Fact]
		public void ChatSendsAndShowsReceivedMessagesAndWithoutGlobalChatUsesTheGroupChannel()
		{
			ChatOverlay chat = null;
			Start(root =>
			{
				chat = _game.chatOverlay = Make<ChatOverlay>(root, "Chat", 0);
				var view = Make<ScrollRect>(chat.chatWindow, "View", 0);
				((RectTransform)view.transform).sizeDelta = new Vector2(300, 400);
				chat.messageScroller = Make<ChatMessageScroller>(view.gameObject, "Messages", 0);
				var row = Make<ChatWindowMessage>(chat.messageScroller.gameObject, "Row", 0);
				row.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 40);
				chat.messageScroller.GetComponent<InfiniteScroll>().itemBase = row.GetComponent<RectTransform>();
				chat.chatWindow.SetActive(false);
			});
			var buildingMenu = UiController.headUpDisplay.buildingMenu.transform;
			Assert.Equal(-375, buildingMenu.localPosition.y);

			chat.ToggleChat();
			Assert.True(chat.IsOpen());
			Assert.Equal(-150, buildingMenu.localPosition.y);

			Server.AddEvent("{\"$type\":\"chatMessageEvent\",\"message\":{\"chatType\":\"global\",\"messageID\":5,\"message\":\"hi\"," +
				"\"dt\":\"2026-01-01T10:00:00Z\",\"writer\":{\"$type\":\"user\",\"userID\":1002,\"name\":\"Rival\"}}}");
			int since = RequestCount();
			chat.input.text = "hello";
			chat.Send();
			var sent = Sent(since, "sendChatMessage");
			Assert.Equal("global", sent.fields["type"]);
			Assert.Equal("hello", sent.fields["message"]);
			RunUntil(() => chat.input.text == string.Empty && chat.messageScroller.GetComponentsInChildren<ChatWindowMessage>().Any());
			var shown = chat.messageScroller.GetComponentsInChildren<ChatWindowMessage>().Single();
			Assert.Equal("hi", shown.message.text);
			Assert.Equal("Rival", shown.writerName.text);

			shown.OnReportClicked();
			Assert.Equal("5", Sent(since, "reportGlobalChatMessage").fields["messageID"]);

			Settings.CHAT_GLOBAL.SetValue(false);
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
			GroupPagesController group = null;
			SetModel("group", g =>
			{
				foreach (var e in JsonNode.Parse("{\"groupID\":7,\"name\":\"Wolves\",\"tag\":\"WLF\",\"image\":\"1.1.1\",\"numMembers\":2,\"motd\":\"\",\"profileText\":\"\"," +
					"\"userRights\":31,\"numUnreadApplications\":1,\"members\":{\"1001\":{\"userID\":1001,\"name\":\"Me\",\"image\":\"" + IMAGE + "\",\"groupRank\":1}," +
					"\"1003\":{\"userID\":1003,\"name\":\"Mia\",\"image\":\"" + IMAGE + "\",\"groupRank\":3}}}").AsObject().ToList())
					g[e.Key] = e.Value.DeepClone();
			});
			Start(root =>
			{
				group = Window<GroupPagesController>("group", 5);
				group.searchPage.result.gameObject.SetActive(false);
				group.searchPage.gameObject.SetActive(false);
				group.createPage.gameObject.SetActive(false);
			});
			var page = group.myGroupPage;

			int since = RequestCount();
			_overlay.ShowFullscreen("group");
			Sent(since, "markApplicationsRead");
			Assert.True(page.gameObject.activeInHierarchy);
			var rows = page.membersContainer.GetComponentsInChildren<GroupMember>().ToDictionary(m => m.memberName.text);
			Assert.Equal(new[] { "Me", "Mia" }, rows.Keys);

			rows["Mia"].memberAction.onClick.Invoke();
			Assert.True(page.memberEditor.activeSelf);
			Assert.False(page.leaveGroup.gameObject.activeSelf);
			page.PromoteMember();
			var rank = Sent(since, "changeMemberRank");
			Assert.Equal("1003", rank.fields["userID"]);
			Assert.Equal("2", rank.fields["newRank"]);

			rows["Me"].memberAction.onClick.Invoke();
			Assert.True(page.leaveGroup.gameObject.activeSelf);
			Assert.False(page.promote.gameObject.activeSelf);
			page.LeaveGroup();
			RunUntil(() => _overlay.dialog.gameObject.activeSelf);
			_overlay.dialog.btn1.onClick.Invoke();
			Sent(since, "leaveGroup");
			RunUntil(() => !_overlay.fullscreenWindow.IsVisible());
		}

		// ==[ PIN and credentials ]============================================

		[Fact]
		public void AnActivePinShowsThePinWindowWhichAddsTheDevice()
		{
			EnterPin pin = null;
			SetResult("initApp", "{\"hasActivePin\":true}");
			Start(root => pin = Window<EnterPin>("enterPin"));
			RunUntil(() => _overlay.fullscreenWindow.activeTag == "enterPin");

			int since = RequestCount();
			pin.pinInput.text = " 4711 ";
			pin.OnSubmitClicked();
			Assert.Equal("4711", Sent(since, "addDeviceWithPin").fields["pin"]);
			RunUntil(() => !_overlay.fullscreenWindow.IsVisible());
		}

		[Fact]
		public void CredentialsWithAPasswordAreCreatedAndWithoutOneOnlyTheEmailIsAdded()
		{
			AddCredentialsWindow window = null;
			WebAccountSettingEntity setting = null;
			Start(root =>
			{
				window = Window<AddCredentialsWindow>("addCredentials");
				setting = Make<WebAccountSettingEntity>(root, "WebAccount", 0);
			});

			int since = RequestCount();
			setting.OnButtonClicked();
			Assert.Equal("addCredentials", _overlay.fullscreenWindow.activeTag);
			window.emailInput.text = "me@example.org";
			window.passwordInput.text = "secret";
			window.OnSubmitClicked();
			var created = Sent(since, "createCredentials");
			Assert.Equal("me@example.org", created.fields["email"]);
			Assert.Equal("secret", created.fields["password"]);
			RunUntil(() => !_overlay.fullscreenWindow.IsVisible());

			setting.OnButtonClicked();
			window.emailInput.text = "me@example.org";
			window.OnSubmitClicked();
			var added = Sent(since, "addCredentials");
			Assert.Equal("me@example.org", added.fields["email"]);
			Assert.False(added.fields.ContainsKey("password"));
		}
	}
}
