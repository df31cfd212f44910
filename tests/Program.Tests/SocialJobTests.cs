/*
 * These tests play the social and event features in the Game scene the way a player would, by
 * tapping buttons and reading back UI text and the requests that reach the Server. SetModel and
 * SetResult change the Server's models and canned action replies, usually before Start so the
 * client loads them. Each change pushes an undo action onto _restore, and Dispose runs those
 * actions. Sent and RunUntil pump EngineLoop until a request or condition shows up, and fail the
 * test if it never does. OnLogged collects the exceptions logged after Start, and every test ends
 * by asserting that none were logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using drataVio;
using drataVio.models;
using drataVio.models.profiles;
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
	/// The jobs of issue 12 (friends, player search, profiles, rankings, news, quests, events,
	/// tutorial) as a player runs them in the host's Game scene against the server stand-in.
	/// Each test puts back the server state it changed.
	/// </summary>
	[Collection("Engine")]
	public class SocialJobTests : IDisposable
	{
		/// <summary>
		/// Used as the image field of every player written into the JSON below, so that all players
		/// share one value.
		/// </summary>
		const string IMAGE = "1.1.1.1.0.0.0.0.0.1";

		/// <summary>
		/// Undo actions added by SetModel and SetResult. Dispose runs them in the order they were
		/// added.
		/// </summary>
		readonly List<Action> _restore = new List<Action>();
		/// <summary>
		/// Messages of the exceptions logged after Start. Each test asserts at its end that this
		/// list is empty.
		/// </summary>
		readonly List<string> _errors = new List<string>();

		public void Dispose()
		{
			// Unsubscribes first, so this instance's handler stops collecting once the test is
			// over.
			Debug.logged -= OnLogged;
			_restore.ForEach(a => a());
		}

		void OnLogged(LogType type, string message)
		{
			// Only exceptions are kept. Errors and warnings logged by the game do not fail a test.
			if (type == LogType.Exception)
				_errors.Add(message);
		}

		/// <summary>The host's Game scene, started; from then on the log's exceptions are kept.</summary>
		void Start()
		{
			// The scene is built from the current Server state, so every SetModel or SetResult a
			// test needs at load time must come before this call.
			Scenes.StartApp(Host.Scenes.BuildGame);
			// Subscribed after start-up, so only exceptions from the player's actions onward are
			// asserted.
			Debug.logged += OnLogged;
		}

		/// <summary>A page of the content window.</summary>
		static T Page<T>(string tag) where T : Component
		{
			// Looks up the child whose name equals the tag under the window's content. A wrong tag
			// gives a null from Find, and the GetComponent call on it then fails.
			return UiController.content.window.content.transform.Find(tag).GetComponent<T>();
		}

		/// <summary>A tap on the button of that name under the object.</summary>
		static void Tap(GameObject parent, string button)
		{
			parent.transform.Find(button).GetComponent<Button>().onClick.Invoke();
		}

		/// <summary>A tap on the HUD's button that opens the page of the tag.</summary>
		static void Open(string tag)
		{
			// The HUD's buttons are named "Window " plus the page tag; for example,
			// Open("friends") taps "Window friends".
			Tap(UiController.headUpDisplay.main, "Window " + tag);
		}

		/// <summary>Changes a model of the server stand-in, newer than the one the client holds.</summary>
		void SetModel(string name, Action<JsonObject> change)
		{
			// The model object is edited in place, so the client sees the change only through the
			// raised version below.
			var model = Server.Model(name).AsObject();
			// The clone is taken before the change runs, because the change mutates the model
			// directly.
			var old = model.DeepClone();
			change(model);
			// Raises the version by one, for example from 4 to 5, so that the client treats the
			// model as newer than its copy.
			model["version"] = (int)model["version"] + 1;
			Server.Set("models", name, model);
			_restore.Add(() =>
			{
				// The restored copy takes the Server's current version plus one, not its own old
				// number. With the version now at 5, it is put back as 6, so it still moves
				// forward even if the test set this model again.
				old["version"] = (int)Server.Model(name)["version"] + 1;
				Server.Set("models", name, old);
			});
		}

		void SetResult(string action, string json)
		{
			// Set hands back the previous result, which the undo puts back.
			var old = Server.Set("results", action, JsonNode.Parse(json));
			_restore.Add(() => Server.Set("results", action, old));
		}

		static ReceivedRequest Sent(int since, string action)
		{
			// Skip(since) looks only at requests made after the caller's count. The action name
			// serves as the assertion message when none arrives within the limit.
			Assert.True(EngineLoop.RunUntil(() => Server.Requests().Skip(since).Any(r => r.action == action), 10), action);
			// Last picks the newest matching request when the same action was sent several times
			// since the count.
			return Server.Requests().Skip(since).Last(r => r.action == action);
		}

		static void RunUntil(Func<bool> condition)
		{
			// Fails the test when the condition does not hold before EngineLoop's limit of 10 runs
			// out.
			Assert.True(EngineLoop.RunUntil(condition, 10));
		}

		// ==[ friends ]========================================================

		[Fact]
		public void FriendlistListsTheUsersFriendsBehindTheAddButtonAndInvitesByMail()
		{
			// There are two friends: Rival is active and online, and Asked is pending. Only the
			// second should show the pending layer.
			SetModel("user", user => user["friendList"] = JsonNode.Parse(
				"[{\"userID\":1002,\"name\":\"Rival\",\"image\":\"" + IMAGE + "\",\"rank\":1,\"online\":true,\"status\":\"active\"}," +
				"{\"userID\":1003,\"name\":\"Asked\",\"image\":\"" + IMAGE + "\",\"rank\":2,\"online\":false,\"status\":\"pending\"}]"));
			// The ampersand in the body tests escaping: the mail link is split on '&' below, so an
			// unescaped body would break into two parts.
			SetModel("i18n", i18n => {
				i18n["texts"]["friends.inviteMailTitle"] = "Play with me?";
				i18n["texts"]["friends.inviteMailTextStandalone"] = "Tom & Jerry wait";
			});
			Start();
			var page = Page<FriendlistPage>("friends");

			Open("friends");
			// One frame lets the scroller build its rows after the page opens.
			EngineLoop.Frame();

			// Row "0" holds the add button ahead of the friends, and the friends follow in the
			// order of friendList.
			var first = page.friendlistScroller.transform.Find("0").GetComponent<FriendlistRowEntity>();
			Assert.True(first.addFriendButton.activeSelf);
			Assert.Equal(new[] { "Rival", "Asked" }, first.friendlistItems.Where(i => i.gameObject.activeSelf).Select(i => i._textName.text));
			Assert.False(first.friendlistItems[0]._pendingLayer.activeSelf);
			Assert.True(first.friendlistItems[1]._pendingLayer.activeSelf);

			first.addFriendButton.GetComponent<Button>().onClick.Invoke();
			Assert.StartsWith("mailto:?subject=", Application.openedUrls.Last());
			// Strips "mailto:?", splits the query into parameters on '&', and splits each
			// parameter into name and value on '='.
			var mail = Application.openedUrls.Last().Substring("mailto:?".Length).Split('&').Select(p => p.Split('='));
			Assert.Equal(new[] { "subject:Play with me?", "body:Tom & Jerry wait" }, mail.Select(p => p[0] + ":" + Uri.UnescapeDataString(p[1])));
			// Facebook's stand-in is never logged in: the request ends in the error dialog.
			page.invitationPopup._btnFacebook.onClick.Invoke();
			// The press ends in the dialog, whose text must match the localized error for a
			// missing login.
			Assert.Equal(Models.i18n.Get("friends.errFbNotLoggedIn"), UiController.overlay.dialog.message.text);
			// A friend's logo opens the friend's profile.
			Scenes.Press(first.friendlistItems[0]._logo.button);
			// The profile opens in the fullscreen window, whose activeTag names the page on show.
			RunUntil(() => UiController.overlay.fullscreenWindow.activeTag == "profile");
			Assert.Empty(_errors);
		}

		// ==[ player search ]==================================================

		[Fact]
		public void PlayerSearchFindsRivalWhoIsAddedAsFriendAndMessagedAndAnEmptySearchShowsTheHint()
		{
			// A full profile with friendStatus "none", so its row offers add and not remove.
			var rival = "{\"$type\":\"userProfile\",\"userID\":1002,\"name\":\"Rival\",\"image\":\"" + IMAGE + "\",\"rank\":1,\"groupRank\":0,"
				+ "\"latestAchievements\":[],\"friendStatus\":\"none\",\"iteration\":0,\"townDecorations\":[],\"townVisits\":{},\"builtBuildings\":[\"main\"]}";
			// The second user is a copy with userID 1003 and the name "Other".
			SetResult("searchUsers", "{\"users\":[" + rival + "," + rival.Replace("1002", "1003").Replace("Rival", "Other") + "]}");
			Start();
			var page = Page<PlayerSearchPage>("playerSearch");
			Open("playerSearch");
			// Before any search the hint for no data is shown.
			Assert.True(page.noData.activeSelf);

			// The request count taken here lets every later Sent ignore requests made during
			// start-up.
			int since = Server.Requests().Count;
			page.searchTerm.text = "Riv";
			Tap(page.gameObject, "Search");
			// The loading hint turns on as soon as the search is tapped, before any reply.
			Assert.True(page.loadingHint.activeSelf);
			// The search term travels in the request's "name" field.
			Assert.Equal("Riv", Sent(since, "searchUsers").fields["name"]);
			RunUntil(() => !page.loadingHint.activeSelf);
			Assert.False(page.noData.activeSelf);
			var row = page.playerSearchScroller.transform.Find("0").GetComponent<PlayerSearchResultEntry>();
			Assert.Equal("Rival", row.userName.text);
			Assert.True(row.addFriend.gameObject.activeSelf);
			Assert.False(row.removeFriend.gameObject.activeSelf);
			Scenes.Press(row.logo.button);
			RunUntil(() => UiController.overlay.fullscreenWindow.activeTag == "profile");
			// Closes the profile so that the search page is on top again.
			UiController.overlay.HideFullscreen();

			// The server answers with the asked player: the row offers to take the request back.
			row.addFriend.onClick.Invoke();
			Assert.Equal("1002", Sent(since, "addFriend").fields["userID"]);
			// The canned reply for a friend request makes the row switch to the remove button.
			RunUntil(() => row.removeFriend.gameObject.activeSelf);
			Assert.False(row.addFriend.gameObject.activeSelf);
			row.removeFriend.onClick.Invoke();
			Assert.Equal("1002", Sent(since, "removeFriend").fields["userID"]);
			RunUntil(() => row.addFriend.gameObject.activeSelf);

			Tap(row.gameObject, "StartSendMessage");
			// The spaces around the message are trimmed before sending; the next assert expects
			// "Hello".
			row.message.text = " Hello ";
			Tap(row.sendMessageContainer, "Send");
			var message = Sent(since, "sendMessage").fields;
			Assert.Equal("Hello", message["message"]);
			// The recipients go as a JSON array of id and type pairs, here one user, 1002.
			Assert.Equal("[{\"id\":1002,\"type\":\"user\"}]", message["recipients"]);
			RunUntil(() => !row.sendMessageContainer.activeSelf);

			// The row scrolls on to the second player before the friend reply: the reply updates
			// the first player's entry, and the row keeps showing the second (a message's reply
			// comes after the friend's).
			row.addFriend.onClick.Invoke();
			// Rebinds the same row object to index 1 while the friend request for index 0 is still
			// open.
			page.playerSearchScroller.OnUpdateItem(1, row.gameObject);
			Tap(row.gameObject, "StartSendMessage");
			row.message.text = "Hi";
			Tap(row.sendMessageContainer, "Send");
			RunUntil(() => !row.sendMessageContainer.activeSelf);
			// The friend reply must not overwrite the row's content now that it shows the second
			// player.
			Assert.Equal("Other", row.userName.text);
			// Rebinding to index 0 shows that the reply was stored in the first player's entry.
			page.playerSearchScroller.OnUpdateItem(0, row.gameObject);
			Assert.True(row.removeFriend.gameObject.activeSelf);

			// An empty users list must bring back the hint for no data and hide the scroller.
			SetResult("searchUsers", "{\"users\": []}");
			page.searchTerm.text = "nobody";
			Tap(page.gameObject, "Search");
			RunUntil(() => !page.loadingHint.activeSelf);
			Assert.True(page.noData.activeSelf);
			Assert.False(page.playerSearchScroller.gameObject.activeSelf);
			Assert.Empty(_errors);
		}

		// ==[ another player's profile ]=======================================

		[Fact]
		public void TheProfileSavesTheOwnNameAndOfAnotherPlayerSendsMailOpensTheGroupAndVisitsTheTown()
		{
			// The own name starts as "Me", so the rename can be told apart.
			SetModel("user", user => user["name"] = "Me");
			// The reply for another player carries group 5, tag RIV, which the profile then shows
			// and opens.
			SetResult("getUser", "{\"user\":{\"$type\":\"userProfile\",\"userID\":1002,\"name\":\"Rival\",\"image\":\"" + IMAGE + "\",\"rank\":1,"
				+ "\"group\":{\"$type\":\"group\",\"groupID\":5,\"name\":\"Rivals\",\"tag\":\"RIV\",\"image\":\"1.1.1\"},\"groupRank\":1,"
				+ "\"latestAchievements\":[],\"friendStatus\":\"none\",\"iteration\":2,\"townDecorations\":[],\"townVisits\":{},\"builtBuildings\":[\"main\"]}}");
			Start();
			// The argument true finds the controller even while the fullscreen window is hidden.
			var window = UiController.overlay.fullscreenWindow.GetComponentInChildren<ProfilePagesController>(true);
			var page = window.profilePage;

			// Opening one's own profile is expected to show at once, without waiting for a
			// request.
			UserHelpers.DisplayProfile(Models.user.userID);
			Assert.Equal("profile", UiController.overlay.fullscreenWindow.activeTag);
			page.editUsernameButton.onClick.Invoke();
			// The spaces are trimmed, so the expected name and the value sent are "Neo".
			page.usernameInput.text = " Neo ";
			int since = Server.Requests().Count;
			Tap(page.editUsernameBox, "Save");
			RunUntil(() => page.usernameText.text == "Neo");
			// The rename is sent as a modifyUser request whose "field" is "name" and whose "value"
			// is "Neo".
			Assert.Contains(Server.Requests().Skip(since), r => r.action == "modifyUser" && r.fields["field"] == "name" && r.fields["value"] == "Neo");
			Tap(page.gameObject, "Medals");
			Assert.True(window.medalsPage.gameObject.activeSelf);

			UserHelpers.DisplayProfile(1002);
			RunUntil(() => page.usernameText.text == "Rival" && page.gameObject.activeSelf);
			// The group is shown as "[tag] name".
			Assert.Equal("[RIV] Rivals", page.groupName.text);
			page.actionSendMail.onClick.Invoke();
			page.sendMailInput.text = "Hi";
			Tap(page.sendMailBox, "Send");
			// The count taken before the rename still holds, and Sent takes the newest sendMessage
			// after it.
			Assert.Equal("[{\"id\":1002,\"type\":\"user\"}]", Sent(since, "sendMessage").fields["recipients"]);
			RunUntil(() => !page.sendMailBox.activeSelf);

			Tap(page.gameObject, "Group");
			// The Group button requests the group by the groupID from the profile, which is 5.
			Assert.Equal("5", Sent(since, "getGroup").fields["groupID"]);
			RunUntil(() => UiController.overlay.fullscreenWindow.activeTag == "group");

			UserHelpers.DisplayProfile(1002);
			RunUntil(() => UiController.overlay.fullscreenWindow.activeTag == "profile");
			Scenes.Press(page.btnVisitTown);
			// GetOwner may be null until the visited town loads, so the null-conditional keeps the
			// poll from failing.
			RunUntil(() => Controllers.town.GetOwner()?.userID == 1002);
			// An empty activeTag means that the fullscreen window was closed for the visit.
			Assert.Equal(string.Empty, UiController.overlay.fullscreenWindow.activeTag);
			// The head-up display's banner names the visited player; a tap on it goes home, where the profile opens again.
			var exit = UiController.headUpDisplay.exitTown;
			Assert.Equal("Rival", exit.GetComponent<TownOwner>().username.text);
			Scenes.Press(exit.GetComponent<Button>());
			RunUntil(() => UiController.overlay.fullscreenWindow.activeTag == "profile");
			Assert.Empty(_errors);
		}

		// ==[ rankings and hall of fame ]======================================

		[Fact]
		public void RankingsLoadTheirTypeAndRangeAndTheHallOfFameTheMonthPickedInItsList()
		{
			// One ranking row shared by the list and the leaders.
			const string RANK = "{\"$type\":\"userRank\",\"userID\":1002,\"name\":\"Rival\",\"image\":\"" + IMAGE + "\",\"rank\":1,\"position\":1,\"score\":900}";
			// The player's own entry is a copy with userID 1001 and position 7, and yearMonth
			// offers two months to pick from.
			SetResult("getRanking", "{\"ranking\":[" + RANK + "],\"player\":" + RANK.Replace("1002", "1001").Replace("position\":1", "position\":7") + ",\"leaders\":[" + RANK + "],"
				+ "\"yearMonthIndex\":0,\"yearMonth\":[\"2024-02\",\"2024-01\"]}");
			Start();
			var rankings = Page<RankingsPage>("rankings");
			var hof = Page<HofPage>("hof");

			int since = Server.Requests().Count;
			Open("rankings");
			var request = Sent(since, "getRanking").fields;
			// Opening the page asks for type "battle", no player range, and month index 0.
			Assert.Equal(new[] { "battle", "0", "0" }, new[] { request["type"], request["showPlayerRange"], request["yearMonthIndex"] });
			RunUntil(() => !rankings.loadingHint.activeSelf);
			var row = rankings.rankingScroller.transform.Find("0").GetComponent<RankingEntry>();
			Assert.Equal(new[] { "1", "Rival" }, new[] { row._textPosition.text, row._textTop.text });
			// A ranked player's logo opens the player's profile.
			Scenes.Press(row._logo.button);
			RunUntil(() => UiController.overlay.fullscreenWindow.activeTag == "profile");
			UiController.overlay.HideFullscreen();
			// The own rank comes from the reply's "player" entry and not from the list.
			Assert.Equal("7", rankings._myRank.GetComponent<RankingEntry>()._textPosition.text);
			since = Server.Requests().Count;
			// Tapping the own rank highlights it and asks again with showPlayerRange set to 1.
			rankings._myRank.GetComponent<Button>().onClick.Invoke();
			Assert.True(rankings.highlighter.activeSelf);
			Assert.Equal("1", Sent(since, "getRanking").fields["showPlayerRange"]);

			since = Server.Requests().Count;
			Open("hof");
			Assert.Equal("hof", Sent(since, "getRanking").fields["type"]);
			RunUntil(() => hof.leaders[0].textTop.text == "Rival");
			// The reply has one leader, so the second leader slot stays hidden.
			Assert.False(hof.leaders[1].gameObject.activeSelf);
			since = Server.Requests().Count;
			// Picking the second option of the month list asks for yearMonthIndex 1.
			hof._ddlMonth.optionContainer.GetChild(1).GetComponent<Button>().onClick.Invoke();
			Assert.Equal("1", Sent(since, "getRanking").fields["yearMonthIndex"]);
			RunUntil(() => !hof.loadingHint.activeSelf);

			since = Server.Requests().Count;
			// The group hall of fame shares getRanking with a type of its own.
			Open("groupHof");
			Assert.Equal("groupHof", Sent(since, "getRanking").fields["type"]);
			Assert.Empty(_errors);
		}

		// ==[ news ]===========================================================

		[Fact]
		public void UnreadNewsOpenWithTheirHtmlAsTextBlocksAndLinkedImages()
		{
			// One unread news item makes the news page open at start, without any tap.
			SetModel("user", user => user["numUnreadNews"] = 1);
			// The message mixes a paragraph with bold, an entity and two spellings of a colour
			// style, then a linked image with a width, then an ordered list.
			SetResult("getNews", "{\"news\":{\"title\":\"Patch\",\"dt\":\"2024-01-01T00:00:00Z\",\"message\":"
				+ "\"<p>New <strong>units</strong> &amp; <span style=\\\"color: #f00;\\\">maps</span> and <span style=\\\"color:#0f0\\\">tips</span></p><a href=\\\"http://127.0.0.1:1/shop\\\"><img src=\\\"http://127.0.0.1:1/a.png\\\" width=\\\"80\\\"></a><ol><li>one</li><li>two</li></ol>\"}}");
			Start();
			var page = Page<NewsPage>("news");

			RunUntil(() => page._textHeadline.text == "Patch");
			// The page turns the HTML into one child per block: text, image, text.
			var blocks = page.contentContainer.transform.Cast<Transform>().ToList();
			Assert.Equal(3, blocks.Count);
			// The paragraph becomes surrounding newlines, "&amp;" becomes "&", and both colour
			// styles become color tags.
			Assert.Equal("\nNew <b>units</b> & <color=#f00>maps</color> and <color=#0f0>tips</color>\n", blocks[0].GetComponent<Text>().text);
			// List items are numbered and indented by two spaces.
			Assert.Equal("\n  1. one\n  2. two\n", blocks[2].GetComponent<Text>().text);
			// The image (its download fails here) takes the width asked for; it opens the link's address.
			var image = blocks[1].GetComponent<NewsImage>();
			// A sprite is set even though the download fails.
			RunUntil(() => image.img.sprite != null);
			Assert.Equal(80, image.GetComponent<LayoutElement>().preferredWidth);
			image.GetComponent<Button>().onClick.Invoke();
			Assert.Equal("http://127.0.0.1:1/shop", Application.openedUrls.Last());
			Assert.Empty(_errors);
		}

		// ==[ quests ]=========================================================

		/// <summary>
		/// The player, named, through the tutorial (its popups would queue first), and the constants'
		/// quest 1 paying coins, daily quest 2 paying achievement 7.
		/// </summary>
		void Player(Action<JsonObject> change = null)
		{
			// Quest 1 pays 50 of award 1. Quest 2 is daily and pays through achievement 7 instead
			// of coins.
			SetModel("con", con =>
			{
				con["quests"] = JsonNode.Parse("{\"1\":{\"questID\":1,\"awards\":{\"1\":50}},\"2\":{\"questID\":2,\"acvID\":7,\"isDaily\":true,\"isLevel\":false}}");
				con["achievements"] = JsonNode.Parse("{\"7\":{\"acvID\":7,\"clazz\":\"user\",\"stages\":[10,50],\"scores\":[5,10],\"coinRewards\":[2,5]}}");
			});
			SetModel("user", user =>
			{
				user["name"] = "Me";
				// Marks every tutorial step as done by collecting the static stepName of each type
				// in the tutorial namespace. Types without that field are skipped by OfType.
				user["tutorial"] = new JsonArray(typeof(App).Assembly.GetTypes().Where(t => t.Namespace == "drataVio.tutorial")
					.Select(t => t.GetField("stepName")?.GetValue(null)).OfType<string>().Select(n => (JsonNode)n).ToArray());
				// The caller's change runs last, so it can override the name and tutorial set
				// here.
				change?.Invoke(user);
			});
		}

		/// <summary>
		/// The end time is written in the round-trip format, and the dtEnd key is left out when no
		/// end is given.
		/// </summary>
		static string Quest(int id, int progress, int required, DateTime? end = null)
		{
			return "{\"questID\":" + id + ",\"level\":1,\"progress\":" + progress + ",\"required\":" + required
				+ (end.HasValue ? ",\"dtEnd\":\"" + end.Value.ToString("o") + "\"" : "") + "}";
		}

		static T Shown<T>() where T : Component
		{
			var show = UiController.overlay.feedback.showContainer.transform;
			// The first popup on show, or null while none is shown.
			return show.childCount > 0 ? show.GetChild(0).GetComponent<T>() : null;
		}

		[Fact]
		public void QuestsListWithCountdownsAreMarkedReadAndTheirEventsShowTheirPopups()
		{
			Player(user =>
			{
				user["numUnreadQuests"] = 1;
				// Quest 1 stands at 3 of 12, which the row shows as a progress value of 25. Quest
				// 2 ends in 90 seconds, so its countdown starts with "01m".
				user["quests"] = JsonNode.Parse("{\"1\":" + Quest(1, 3, 12) + ",\"2\":" + Quest(2, 0, 5, DateTime.UtcNow.AddSeconds(90)) + "}");
			});
			Start();
			var page = Page<QuestsPage>("quests");
			// Events wait on the Server until the client fetches them. Here they complete quest 1
			// and report daily quest 2.
			Server.AddEvent("{\"$type\":\"questEvent\",\"quest\":" + Quest(1, 12, 12) + "}");
			Server.AddEvent("{\"$type\":\"questDailyEvent\",\"quest\":" + Quest(2, 0, 5, DateTime.UtcNow.AddSeconds(90)) + "}");

			int since = Server.Requests().Count;
			Open("quests");
			// Opening the quest page marks the quests as read.
			Sent(since, "markQuestsRead");
			var rows = new[] { "0", "1" }.Select(n => page.questScroller.transform.Find(n).GetComponent<QuestEntity>()).ToArray();
			Assert.Equal(Models.con.quests[1].GetTitle(1), rows[0]._textTitle.text);
			Assert.Equal(25, rows[0]._progress.value);
			Assert.Equal("50", rows[0]._textRewardVal.text);
			Assert.False(rows[0]._timerText.gameObject.activeSelf);
			// The daily quest pays an achievement, so its coin reward is hidden.
			Assert.False(rows[1]._textRewardVal.gameObject.activeSelf);
			var countdown = rows[1]._timerText.text;
			Assert.StartsWith("01m", countdown);
			// The countdown text changes as time runs.
			RunUntil(() => rows[1]._timerText.text != countdown);

			RunUntil(() => Shown<QuestFeedback>() != null);
			Assert.Equal(Models.con.quests[1].GetTitle(1), Shown<QuestFeedback>().header.text);
			// Next dismisses the quest popup, and after one frame the daily one is on show.
			Tap(UiController.overlay.feedback.gameObject, "Next");
			EngineLoop.Frame();
			Assert.StartsWith("01m", Shown<QuestDailyFeedback>().iconTimerText.text);
			Assert.Empty(_errors);
		}

		// ==[ Christmas event ]================================================

		[Fact]
		public void TheChristmasRewardIsClaimedWithAllStarsAndTheDecorationsFollowTheStars()
		{
			// Stars equal the number needed, which makes the reward claimable.
			const string STARS = "{\"stars\":5,\"starsNeeded\":5}";
			Player(user => user["xmasEvent"] = JsonNode.Parse(STARS));
			Start();
			var page = Page<XmasEventPage>("xmasEvent");
			var special = GameController.instance.town.GetComponentInChildren<SpecialEventsController>();
			// One frame lets the town show the event's decorations.
			EngineLoop.Frame();
			Assert.True(special.xmasContainer.activeSelf);
			// The reward indicator is on because the stars reach the number needed.
			Assert.True(special.xmasRewardIndicator.activeSelf);

			// A tap on the town's Christmas tree opens the event's page.
			Input.Tap(Camera.main.WorldToScreenPoint(special.xmasContainer.transform.Find("Tree").position));
			RunUntil(() => page.gameObject.activeInHierarchy);
			Assert.Equal("5 / 5", page.progressText.text);
			Assert.True(page.claimReward.interactable);

			// The server answers the claim with the reward's event and the stars taken.
			Server.AddEvent("{\"$type\":\"xmasRewardEvent\",\"eventType\":\"xmasReward\",\"clazz\":\"ware\",\"type\":\"gold\",\"num\":500}");
			// Replacing ":5," sets stars to 0 but leaves starsNeeded at 5, since that value ends
			// in "}". The page should then show "0 / 5".
			SetModel("user", user => user["xmasEvent"] = JsonNode.Parse(STARS.Replace(":5,", ":0,")));
			int since = Server.Requests().Count;
			page.claimReward.onClick.Invoke();
			// The button is disabled as soon as it is tapped, before the reply.
			Assert.False(page.claimReward.interactable);
			Sent(since, "claimXmasReward");
			RunUntil(() => Shown<XmasRewardFeedback>() != null);
			// The popup text is the localized reward message with the bold ware amount, gold 500,
			// filled in.
			Assert.Equal(Models.i18n.Get("feedback.message.xmasReward", "reward", Models.i18n.Get("ware.gold", "num", 500).Bold()), Shown<XmasRewardFeedback>().text.text);
			Assert.Equal("0 / 5", page.progressText.text);
			Assert.False(page.claimReward.interactable);
			// With 0 stars the town's indicator goes off again.
			Assert.False(special.xmasRewardIndicator.activeSelf);
			Assert.Empty(_errors);
		}

		// ==[ server event popups ]============================================

		[Fact]
		public void ServerEventsQueueTheirPopupsInOrderWhichWaitForTheBattleAndTheMapsLiberation()
		{
			// future lies five minutes ahead, and rival is the user object embedded in several
			// events.
			string future = "\"" + DateTime.UtcNow.AddMinutes(5).ToString("o") + "\"", rival = "{\"$type\":\"user\",\"userID\":1002,\"name\":\"Rival\",\"image\":\"" + IMAGE + "\"}";
			var group = "\"tag\":\"RIV\",\"name\":\"Rivals\"";
			// Each event comes with the popup type it should queue. A null popup means that no
			// popup is queued: the battle whose end has passed, and the map clear, which opens the
			// liberation page instead.
			var events = new (string type, string fields, Type popup)[]
			{
				("questEvent", "\"quest\":" + Quest(1, 12, 12), typeof(QuestFeedback)),
				("questDailyEvent", "\"quest\":" + Quest(2, 0, 5, DateTime.UtcNow.AddHours(1)), typeof(QuestDailyFeedback)),
				("achievementEvent", "\"achievement\":{\"acvID\":7,\"stage\":1}", typeof(AchievementFeedback)),
				("rankUpEvent", "\"newRank\":2", typeof(RankUpFeedback)),
				("battleStartEvent", "\"battleStart\":{\"battleID\":3,\"dtEnd\":" + future + "}", typeof(UnderAttackFeedback)),
				("battleStartEvent", "\"battleStart\":{\"battleID\":2,\"dtEnd\":\"2024-01-01T00:00:00Z\"}", null),
				("hasBeenAttackedEvent", "\"x\":0", typeof(MessageFeedback)),
				("groupJoinedEvent", group, typeof(MessageFeedback)),
				("deleteGroupEvent", group, typeof(MessageFeedback)),
				("dismissedFromGroupEvent", group, typeof(MessageFeedback)),
				("groupRankChangedEvent", "\"changeType\":\"promote\"", typeof(MessageFeedback)),
				("transportPatrolEvent", "\"wareType\":\"gold\",\"amount\":10", typeof(PatrolFeedback)),
				("transportRazziaEvent", "\"wareType\":\"oil\",\"amount\":20", typeof(RazziaFeedback)),
				("unlockUnitEvent", "\"unitType\":\"trooper\"", typeof(UnlockUnitFeedback)),
				("xmasStarsEvent", "\"stars\":3,\"needed\":5", typeof(XmasStarFeedback)),
				("xmasRewardEvent", "\"eventType\":\"xmasReward\",\"clazz\":\"ware\",\"type\":\"gold\",\"num\":5", typeof(XmasRewardFeedback)),
				("userHofEvent", "\"place\":2,\"coins\":300,\"messageID\":\"hof.user\"", typeof(UserHofFeedback)),
				("groupHofEvent", "\"place\":5,\"coins\":100,\"messageID\":\"hof.group\"", typeof(GroupHofFeedback)),
				("happeningStartEvent", "\"type\":\"battle\",\"dtEnd\":" + future, typeof(HappeningStartFeedback)),
				("happeningEndEvent", "\"type\":\"battle\",\"winner\":" + rival + ",\"winnerScore\":9", typeof(HappeningEndFeedback)),
				("happeningWinEvent", "\"type\":\"battle\",\"pos\":3,\"coins\":50,\"score\":7", typeof(HappeningWinFeedback)),
				("durationItemExpiredEvent", "\"type\":\"shield\",\"dtEnd\":" + future, typeof(DurationItemExpiredFeedback)),
				("soldDecorationWareEvent", "\"buyer\":" + rival + ",\"wareType\":\"tree\"", typeof(SoldDecorationWareFeedback)),
				("challengeRankUpEvent", "\"newRank\":12", typeof(ChallengeRankUpFeedback)),
				("unlockChallengeEvent", "\"changeType\":\"unlock\"", typeof(UnlockChallengeFeedback)),
				("clearMapEvent", "\"townMapStats\":{\"iteration\":1,\"ops\":4,\"rewards\":{}}", null),
			};
			Player();
			// A happening in cooldown is set before start-up, with an end in the future.
			SetModel("all", all => all["happening"] = JsonNode.Parse("{\"id\":1,\"type\":\"battle\",\"status\":\"cooldown\",\"dtEnd\":" + future + "}"));
			Start();
			var feedback = UiController.overlay.feedback;
			var battle = Controllers.battle.townBattle.battlePlay.gameObject;
			// An active battle view holds back every popup.
			battle.SetActive(true);

			foreach (var e in events)
				Server.AddEvent("{\"$type\":\"" + e.type + "\"," + e.fields + "}");
			// Refresh fetches the queued events from the Server.
			new drataVio.core.actions.Refresh().Run();
			var popups = events.Where(e => e.popup != null).Select(e => e.popup).ToList();
			// All popups wait in the queue while none is shown and no fullscreen page opens.
			RunUntil(() => feedback.queueContainer.transform.childCount == popups.Count);
			Assert.Equal(0, feedback.showContainer.transform.childCount);
			Assert.False(UiController.overlay.fullscreenWindow.IsVisible());

			// The battle over, the liberated map comes first, then the popups as they came.
			battle.SetActive(false);
			// Continue starts showing again once the battle view is inactive.
			feedback.Continue();
			Assert.Equal("sectorLiberation", UiController.overlay.fullscreenWindow.activeTag);
			var shown = new List<Type>();
			// Each pass taps Next, stops once the feedback overlay hides, and otherwise records
			// the type of the last component on the popup now shown.
			for (Tap(feedback.gameObject, "Next"); feedback.gameObject.activeSelf; Tap(feedback.gameObject, "Next"))
			{
				EngineLoop.Frame();
				shown.Add(feedback.showContainer.transform.GetChild(0).GetComponents<Component>().Last().GetType());
			}
			// The popups appear in the order their events were added.
			Assert.Equal(popups, shown);
			Assert.Equal(string.Empty, UiController.overlay.fullscreenWindow.activeTag);
			Assert.Empty(_errors);
		}
	}
}
