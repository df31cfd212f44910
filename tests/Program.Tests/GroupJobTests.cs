/*
 * Drives the group screens of the Game scene: search and profile, applying, founding, members and
 * applicants, group-war registration, the war countdown, standings, results and the war region on
 * the map. Each test swaps server models or action results with Put before acting, so the reply to
 * the action it triggers carries the new state. Dispose restores them in reverse order and resets
 * the clock offset. StartGame clears the static row pools before building the scene and, from then
 * on, collects logged exceptions into _errors. Each test asserts that _errors is empty at its end.
 * JSON is put together from the RIVALS, Person, MyGroup, Registered, AtWar and WarInfo strings,
 * which leave out braces or commas so the pieces can be spliced together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using drataVio;
using drataVio.map;
using drataVio.models;
using drataVio.models.profiles;
using GameServer;
using prefabs;
using scene;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
	[Collection("Engine")]
	public class GroupJobTests : IDisposable
	{
		/// <summary>Another group, as profiles carry it (the closing brace left to the caller).</summary>
		const string RIVALS = "{\"groupID\":5,\"name\":\"Rivals\",\"tag\":\"RIV\",\"bossName\":\"Rival\",\"numMembers\":1,\"image\":\"1.1.1\"";
		/// <summary>A member or applicant: the profile and the further fields given.</summary>
		static string Person(int userID, string name, string more = "")
		{
			// more is inserted before the closing brace, so it has to start with a comma.
			return "{\"userID\":" + userID + ",\"name\":\"" + name + "\",\"image\":\"1.1.1.1.0.0.0.0.0.1\"" + more + "}";
		}

		/// <summary>The player's own group with all rights: the player as boss, the further members and the applicants.</summary>
		static JsonNode MyGroup(string members = "", string applicants = "", string more = "")
		{
			// Extra members are appended after the player's entry and have to start with a comma;
			// applicants are given already comma-joined.
			return JsonNode.Parse("{\"groupID\":9,\"name\":\"New Order\",\"tag\":\"NEW\",\"image\":\"2.1.1\",\"bossName\":\"Player\",\"numMembers\":3,\"userRights\":31,"
				+ "\"members\":{\"1001\":" + Person(1001, "Player", ",\"groupRank\":1,\"online\":true") + members + "},\"applicants\":[" + applicants + "],\"achievements\":[]" + more + "}");
		}

		/// <summary>
		/// Exception texts logged since StartGame; each test asserts this list is empty at its end.
		/// </summary>
		readonly List<string> _errors = new List<string>();
		/// <summary>
		/// Each entry holds a section, a name and the value that Put replaced, in the order Put was
		/// called.
		/// </summary>
		readonly List<(string, string, JsonNode)> _serverData = new List<(string, string, JsonNode)>();

		/// <summary>The stand-in's player has a name and has been welcomed (no name prompt or tutorial covers the windows).</summary>
		public GroupJobTests()
		{
			// The user model goes through Put, so it gets a newer version and is restored after
			// the test.
			var user = Server.Model("user");
			user["name"] = "Player";
			user["tutorial"] = new JsonArray("welcome");
			Put("models", "user", user);
		}

		/// <summary>Puts the server stand-in's data and clock back.</summary>
		public void Dispose()
		{
			Debug.logged -= Logged;
			// The clock offset is set to zero before the data is restored.
			Clock(TimeSpan.Zero);
			// Restoring in reverse order means that, when a key was set more than once, the value
			// from before the test is written last.
			foreach (var (section, name, old) in Enumerable.Reverse(_serverData))
				Server.Set(section, name, old);
		}

		/// <summary>Sets an action's result or a model (newer than the one the program holds) of the server stand-in for this test.</summary>
		void Put(string section, string name, JsonNode value)
		{
			if (section == "models")
				value["version"] = (int)Server.Model(name)["version"] + 1;
			// Server.Set returns the value it replaces, which is kept for Dispose.
			_serverData.Add((section, name, Server.Set(section, name, value)));
		}

		/// <summary>Sets the server time ahead of the device clock.</summary>
		static void Clock(TimeSpan ahead)
		{
			// Writes the private static App.serverTimeDelta through reflection; ahead is the
			// server time minus the device time.
			typeof(App).GetField("serverTimeDelta", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, ahead);
		}

		/// <summary>The last request of the action the server stand-in received.</summary>
		static ReceivedRequest Sent(string action)
		{
			// Returns null when no such request was received, which FoundAGroup uses to show that
			// nothing was sent.
			return Server.Requests().LastOrDefault(r => r.action == action);
		}

		/// <summary>
		/// The host's Game scene, with the group window ("group") under the overlay's fullscreen
		/// windows; the log's exceptions are kept from then on. A profile's pools of member and
		/// achievement rows are static and hold the prefabs of the first scene that used them.
		/// </summary>
		GroupPagesController StartGame()
		{
			// Both pools are set to null through reflection, so this scene's prefabs fill them
			// again.
			foreach (var pool in new[] { "_memberPool", "_acvPool" })
				typeof(SearchResultGroup).GetField(pool, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			Scenes.StartApp(Host.Scenes.BuildGame);
			Debug.logged += Logged;
			// The search includes inactive objects, because the group window is hidden until it is
			// shown.
			return UiController.overlay.fullscreenWindow.GetComponentInChildren<GroupPagesController>(true);
		}

		/// <summary>A tap on the button of that name under the object.</summary>
		static void Tap(Component under, string button)
		{
			// Finds a direct or path child by name and calls its click handlers, without an input
			// event.
			under.transform.Find(button).GetComponent<Button>().onClick.Invoke();
		}

		static GroupWarRegistrationPage RegistrationPage()
		{
			// Looks for the registration page under the content window, where Window.Show puts it.
			return UiController.content.window.content.GetComponentInChildren<GroupWarRegistrationPage>();
		}

		void Logged(LogType type, string text)
		{
			if (type == LogType.Exception)
				_errors.Add(text);
		}

		[Fact]
		public void SearchAndViewGroups()
		{
			var con = Server.Model("con");
			// The achievement definition for ID 7 is added so the group's achievement with stage 2
			// can be shown.
			con["achievements"]["7"] = JsonNode.Parse("{\"acvID\":7,\"stages\":[1,5],\"scores\":[1,2],\"coinRewards\":[0,0]}");
			Put("models", "con", con);
			Put("results", "getGroup", JsonNode.Parse("{\"group\":" + RIVALS + ",\"rankPoints\":1200,\"profileText\":\"Hi\",\"searching\":true,\"groupWarsTotal\":4,\"groupWarsWon\":3,"
				+ "\"members\":{\"1002\":" + Person(1002, "Rival", ",\"rank\":1,\"groupRank\":1") + "},\"achievements\":[{\"acvID\":7,\"stage\":2}]}}"));
			Put("results", "searchGroups", JsonNode.Parse("{\"groups\":[" + RIVALS + ",\"score\":12345}]}"));
			var search = StartGame().searchPage;

			UiController.overlay.ShowFullscreen("group");
			Assert.True(EngineLoop.RunUntil(() => !search.loadingHint.activeSelf, 5));
			// Single fails if the search shows anything but exactly one row.
			var row = search.groupListScroller.GetComponentsInChildren<GroupListEntry>().Single();
			// The assertion expects the score 12345 to be shown as "123".
			Assert.Equal(("Rivals", "123"), (row.groupName.text, row.groupScore.text));
			row.ShowGroup();
			var result = search.result;
			Assert.True(EngineLoop.RunUntil(() => result.gameObject.activeSelf, 5));
			Assert.Equal("5", Sent("getGroup").fields["groupID"]);
			Assert.Equal("[RIV] Rivals", result.groupName.text);
			Assert.Equal("Rival", result.membersContainer.GetComponentInChildren<GroupMember>().memberName.text);
			Assert.Single(result.acvContainer.GetComponentsInChildren<GroupAchievement>());
			// With 4 wars and 3 won, the lost count is 4 - 3 = 1 and the ratio bar fills to 3 / 4
			// = 0.75.
			Assert.Equal(("1", 0.75f), (result.gwLost.text, result.gwRatio.fillAmount));

			// A search that finds nothing shows the no-data hint; the reset lists all groups again.
			Put("results", "searchGroups", JsonNode.Parse("{\"groups\":[]}"));
			// The search term is set directly on the page's field before the Search button is
			// clicked.
			search._searchTerm.text = "nothing";
			Tap(search, "Search");
			Assert.True(EngineLoop.RunUntil(() => !search.loadingHint.activeSelf, 5));
			Assert.True(search.noDataHint.activeSelf && !search.groupListScroller.gameObject.activeSelf);
			Assert.Equal("nothing", Sent("searchGroups").fields["name"]);
			Tap(search, "ResetSearch");
			// The reset sends a search with an empty name, which the wait polls for.
			Assert.True(EngineLoop.RunUntil(() => Sent("searchGroups").fields["name"] == "", 5));
			Assert.Empty(_errors);
		}

		[Fact]
		public void ApplyAndCancel()
		{
			var result = StartGame().searchPage.result;
			// Opens the profile of group 5 with the getGroup result as the server holds it,
			// without Put.
			GroupHelpers.DisplayProfile(5);
			Assert.True(EngineLoop.RunUntil(() => result.gameObject.activeSelf, 5));
			Assert.True(result.applicationStart.gameObject.activeSelf);

			result.applicationStart.onClick.Invoke();
			result.applicationText.text = " Let me in ";
			result.applicationSubmit.onClick.Invoke();
			Assert.True(EngineLoop.RunUntil(() => result.applicationCancel.gameObject.activeSelf, 5));
			// The message is sent trimmed: " Let me in " arrives as "Let me in".
			Assert.Equal(("5", "Let me in"), (Sent("addApplication").fields["groupID"], Sent("addApplication").fields["message"]));
			Assert.False(result.applicationText.gameObject.activeSelf);

			result.applicationCancel.onClick.Invoke();
			Assert.True(EngineLoop.RunUntil(() => result.applicationStart.gameObject.activeSelf, 5));
			Assert.Equal("5", Sent("cancelApplication").fields["groupID"]);
			Assert.False(result.applicationCancel.gameObject.activeSelf);
			Assert.Empty(_errors);
		}

		[Fact]
		public void FoundAGroup()
		{
			var group = StartGame();
			UiController.overlay.ShowFullscreen("group");
			group.searchPage.createGroup.onClick.Invoke();
			var create = group.createPage;
			Assert.True(create.gameObject.activeSelf);

			// A name or tag of the wrong length is refused before anything is sent.
			create.nameInput.text = " No ";
			// Each invalid input opens a dialog whose message is the error's text key.
			create.tagInput.text = "NEW";
			Tap(create, "Submit");
			Assert.Equal("#group.create.nameLengthError", UiController.overlay.dialog.message.text);
			create.nameInput.text = "New Order";
			create.tagInput.text = "NEWER";
			Tap(create, "Submit");
			Assert.Equal("#group.create.tagLengthError", UiController.overlay.dialog.message.text);
			// Neither invalid input sent a request.
			Assert.Null(Sent("createGroup"));

			create.tagInput.text = "NEW";
			var logo = create.logo;
			// Sets the background part of the logo; then Next on the background and Prev on the
			// middle part are clicked.
			logo.background.SetActive(15);
			Tap(logo.background, "Next");
			Tap(logo.middle, "Prev");
			// Only the start of the image string is checked; the exact value is compared with what
			// was sent below.
			Assert.StartsWith("1.", logo.GetCurrentImage());
			// The group model is set before the submit, so the reply switches the window to the
			// player's own group page.
			Put("models", "group", MyGroup());
			Tap(create, "Submit");
			var myGroup = group.myGroupPage;
			Assert.True(EngineLoop.RunUntil(() => myGroup.gameObject.activeSelf, 5));
			var sent = Sent("createGroup").fields;
			Assert.Equal(("New Order", "NEW", logo.GetCurrentImage()), (sent["name"], sent["tag"], sent["image"]));
			Assert.Equal("[NEW] New Order", myGroup.groupName.text);
			Assert.False(create.gameObject.activeSelf);
			Assert.Empty(_errors);
		}

		[Fact]
		public void AcceptAndRejectApplicants()
		{
			// Starts with a comma because MyGroup appends it after the player's entry.
			var newbie = ",\"1003\":" + Person(1003, "Newbie", ",\"groupRank\":5");
			// The group first loads with two applicants: Newbie, with a message, and Spammer.
			Put("models", "group", MyGroup("", Person(1003, "Newbie", ",\"message\":\"Hi\"") + "," + Person(1004, "Spammer")));
			var page = StartGame().myGroupPage;
			UiController.overlay.ShowFullscreen("group");
			Assert.True(page.gameObject.activeSelf);
			// Single fails if no row, or more than one, shows that name.
			GroupMember Row(string name) => page.membersContainer.GetComponentsInChildren<GroupMember>().Single(m => m.memberName.text == name);
			var dialog = UiController.overlay.dialog;

			// The model of the reply to the accept already holds Newbie as a member and Spammer as
			// the only applicant.
			Put("models", "group", MyGroup(newbie, Person(1004, "Spammer")));
			Row("Newbie").memberAction.onClick.Invoke();
			// The applicant's message is shown in the dialog, whose first button accepts and
			// second button rejects.
			Assert.Equal("Hi", dialog.message.text);
			dialog.btn1.onClick.Invoke();
			// The page is expected to count 2 members once the reply lists the player and Newbie.
			Assert.True(EngineLoop.RunUntil(() => page.memberCount.text == "2/20", 5));
			Assert.Equal("1003", Sent("addMember").fields["userID"]);

			// The model of the reply to the reject keeps Newbie as a member and has no applicants.
			Put("models", "group", MyGroup(newbie));
			Row("Spammer").memberAction.onClick.Invoke();
			dialog.btn2.onClick.Invoke();
			// Two rows are left, the player and Newbie.
			Assert.True(EngineLoop.RunUntil(() => page.membersContainer.GetComponentsInChildren<GroupMember>().Length == 2, 5));
			Assert.Equal("1004", Sent("rejectApplication").fields["userID"]);
			Assert.Empty(_errors);
		}

		/// <summary>The player's group registered for the next war by the player.</summary>
		static JsonNode Registered()
		{
			// The registration names the player, user 1001, as the member who registered, at the
			// current time.
			return MyGroup(more: ",\"groupWarRegistration\":{\"member\":{\"$type\":\"user\",\"userID\":1001,\"name\":\"Player\",\"image\":\"1.1.1.1.0.0.0.0.0.1\"},"
				+ "\"dt\":\"" + DateTime.UtcNow.ToString("o") + "\"}");
		}

		/// <summary>The player's group at war with Rivals since ten minutes, with the sectors given.</summary>
		static JsonNode AtWar(string sectors = "")
		{
			// The opponent is RIVALS without its opening brace, after a $type field.
			return MyGroup(more: ",\"groupWar\":{\"warID\":3,\"dtStart\":\"" + DateTime.UtcNow.AddMinutes(-10).ToString("o") + "\",\"opponent\":{\"$type\":\"group\","
				+ RIVALS.Substring(1) + "},\"points\":120,\"opponentPoints\":80,\"sectors\":[" + sectors + "]}");
		}

		/// <summary>The info of that war, ended when dtEnd is given.</summary>
		static JsonNode WarInfo(string dtEnd = null)
		{
			// Builds one member's war stats: the profile with rank and group, then the points and
			// fixed killed, lost and ops counts.
			string Stats(int userID, string name, int groupID, int points) => "{\"profile\":" + Person(userID, name, ",\"rank\":1,\"group\":{\"$type\":\"group\",\"groupID\":"
				+ groupID + ",\"image\":\"1.1.1\"}") + ",\"points\":" + points + ",\"killed\":2,\"lost\":1,\"ops\":3}";
			// dtEnd is added only when given, so WarInfo() describes a war still running.
			return JsonNode.Parse("{\"warInfo\":{\"warID\":3,\"dtStart\":\"" + DateTime.UtcNow.AddMinutes(-10).ToString("o") + "\"," + (dtEnd == null ? "" : "\"dtEnd\":\"" + dtEnd + "\",")
				+ "\"opponent\":" + RIVALS + "},\"points\":120,\"opponentPoints\":80,\"members\":[" + Stats(1001, "Player", 9, 120) + "],\"opponentMembers\":[" + Stats(1002, "Rival", 5, 80) + "]}}");
		}

		[Fact]
		public void RegisterAndUnregisterForGroupWar()
		{
			Put("models", "group", MyGroup());
			StartGame();
			Window.Show("groupWarRegistration");
			var page = RegistrationPage();
			Assert.True(page.registerButton.activeSelf && !page.unregisterButton.activeSelf);

			// The registered model is set before the click, so the reply carries the registration.
			Put("models", "group", Registered());
			page.registerButton.GetComponent<Button>().onClick.Invoke();
			Assert.True(EngineLoop.RunUntil(() => page.unregisterButton.activeSelf, 5));
			Assert.NotNull(Sent("registerForGroupWar"));
			Assert.Equal("#groupWar.registration.memberText", page.regText.text);
			Assert.False(page.registerButton.activeSelf);

			// The unregistered model is set before the click, so the reply carries no
			// registration.
			Put("models", "group", MyGroup());
			page.unregisterButton.GetComponent<Button>().onClick.Invoke();
			Assert.True(EngineLoop.RunUntil(() => page.registerButton.activeSelf, 5));
			Assert.NotNull(Sent("unregisterFromGroupWar"));
			// The registration text's parent hides once nothing is registered.
			Assert.False(page.regText.transform.parent.gameObject.activeSelf);
			Assert.Empty(_errors);
		}

		[Fact]
		public void TheGroupWarCountdownCountsToTheAssignmentThenRefreshes()
		{
			Put("models", "group", MyGroup());
			StartGame();
			Window.Show("groupWarRegistration");
			// The server's clock stands 1.5 s before the full hour, when groups are assigned.
			var now = DateTime.UtcNow;
			// Next full hour minus 1.5 s, minus the device time, gives the offset; at 14:20:00 the
			// server clock reads 14:59:58.5.
			Clock(now.Date.AddHours(now.Hour + 1).AddSeconds(-1.5) - now);
			Put("models", "group", Registered());
			// The click sends the registration, whose reply carries the model with the
			// registration, which starts the countdown.
			RegistrationPage().registerButton.GetComponent<Button>().onClick.Invoke();
			var countdown = GameController.instance.groupWarCountdown.GetComponent<GroupWarCountdown>();
			Assert.True(EngineLoop.RunUntil(() => countdown.gameObject.activeSelf && countdown.countdown.text != "", 5));
			// The countdown shows the assigning text once the server clock passes the full hour.
			Assert.True(EngineLoop.RunUntil(() => countdown.countdown.text == "#groupWar.queue.assigning", 5));

			// Ten seconds on, the assignment is done and the widget hides once the refresh shows no registration.
			Put("models", "group", MyGroup());
			// The clock jumps to 10 s past that hour, which leads to a refresh request.
			Clock(now.Date.AddHours(now.Hour + 1).AddSeconds(10) - now);
			Assert.True(EngineLoop.RunUntil(() => !countdown.gameObject.activeSelf, 5));
			Assert.NotNull(Sent("refresh"));
			Assert.Empty(_errors);
		}

		[Fact]
		public void TheStandingsShowTheRunningWarAndItsDetails()
		{
			// The player's group has been at war since ten minutes ago, 120 points to 80 against
			// Rivals.
			Put("models", "group", AtWar());
			Put("results", "getGroupWarInfo", WarInfo());
			StartGame();
			var standings = GameController.instance.groupWarStandings.GetComponent<GroupWarStandings>();
			// Waits until the countdown text is filled as well, so the standings show data and not
			// just an empty widget.
			Assert.True(EngineLoop.RunUntil(() => standings.gameObject.activeSelf && standings.warCountdown.text != "", 5));
			Assert.Equal(("120", "Rivals", "80"), (standings.myPoints.text, standings.opponentName.text, standings.opponentPoints.text));

			Tap(standings, "Details");
			var details = UiController.overlay.groupWarResult.details;
			Assert.True(EngineLoop.RunUntil(() => details.gameObject.activeInHierarchy, 5));
			// The details load getGroupWarInfo for war 3.
			Assert.Equal("3", Sent("getGroupWarInfo").fields["warID"]);
			Assert.Equal("Rival", details.opponentMembers.GetComponentInChildren<GroupWarDetailsEntry>().memberName.text);
			Assert.Empty(_errors);
		}

		[Fact]
		public void TheGroupWarsPageListsTheWarsAndOpensAResult()
		{
			var ended = DateTime.UtcNow.ToString("o");
			Put("models", "group", MyGroup());
			// A single ended war, starting and ending at the same time, 120 to 80 against Rivals.
			Put("results", "getGroupWars", JsonNode.Parse("{\"groupWars\":[{\"warID\":3,\"opponent\":" + RIVALS + "},\"dtStart\":\"" + ended + "\",\"dtEnd\":\"" + ended
				+ "\",\"points\":120,\"opponentPoints\":80}]}"));
			Put("results", "getGroupWarInfo", WarInfo(ended));
			var group = StartGame();
			UiController.overlay.ShowFullscreen("group");
			// The GroupWars button sits under the my-group page's group page.
			Tap(group.myGroupPage.groupPage.transform, "GroupWars");
			var wars = group.myGroupPage.groupWarsPage;
			Assert.True(EngineLoop.RunUntil(() => !wars.loadingHint.activeSelf, 5));
			var row = wars.listScroller.GetComponentsInChildren<GroupWarListEntry>().Single();
			// 120 against 80 shows as a win.
			Assert.Equal(("120 : 80", "#win"), (row.score.text, row.result.text));

			row.ShowResult();
			var result = UiController.overlay.groupWarResult;
			Assert.True(EngineLoop.RunUntil(() => result.overview.gameObject.activeInHierarchy, 5));
			// The player is named best, since the player is the only member in the war info.
			Assert.Equal(("Player", "#groupWarHofPoints"), (result.overview.bestName.text, result.overview.myHof.text));
			Tap(result.overview, "Continue");
			// Continue closes the result and returns to the wars page.
			Assert.True(wars.gameObject.activeInHierarchy);
			Assert.Empty(_errors);
		}

		[Fact]
		public void TheGroupWarEndEventShowsTheResult()
		{
			Put("models", "group", AtWar());
			StartGame();
			// standings is the GameObject here, and it is shown because the loaded group is at
			// war.
			var standings = GameController.instance.groupWarStandings;
			Assert.True(standings.activeSelf);

			// The reply to the next request carries the end of the war.
			Put("models", "group", MyGroup());
			// The event carries the war info with an end time set to now.
			Server.AddEvent("{\"$type\":\"groupWarEndEvent\",\"groupWar\":" + WarInfo(DateTime.UtcNow.ToString("o"))["warInfo"].ToJsonString() + "}");
			new drataVio.core.actions.Refresh().Run();
			var result = UiController.overlay.groupWarResult;
			Assert.True(EngineLoop.RunUntil(() => result.overview.gameObject.activeInHierarchy, 5));
			Assert.Equal("120", result.overview.myScore.text);
			Assert.False(standings.activeSelf);
			Tap(result.overview, "Continue");
			// Continue after a war-end result closes the fullscreen window as well.
			Assert.False(UiController.overlay.fullscreenWindow.IsVisible());
			Assert.Empty(_errors);
		}

		[Fact]
		public void TheGroupWarRegionShowsItsSectorsWhoseDetailsStartABattle()
		{
			// Each sector is owned by Rival, whose profile is spliced in without its opening brace
			// after a $type field and carries the Rivals group; each sector holds 3 trooper2
			// units.
			string Sector(int sectorID) => "{\"sectorID\":" + sectorID + ",\"owner\":{\"$type\":\"user\"," + Person(1002, "Rival", ",\"rank\":1,\"group\":{\"$type\":\"group\","
				+ RIVALS.Substring(1) + "}").Substring(1) + ",\"state\":100,\"points\":10,\"unitBonus\":\"default\",\"unitSkin\":\"alpha\",\"units\":{\"trooper2\":3},\"positions\":{\"trooper2\":0},\"dtConquer\":\"" + DateTime.UtcNow.ToString("o") + "\"}";
			Put("models", "group", AtWar(Sector(200) + "," + Sector(201)));
			StartGame();
			var game = GameController.instance;
			game.ToggleMap();
			Assert.True(EngineLoop.RunUntil(() => game.map.gameObject.activeSelf, 10));
			var camera = Camera.main;
			Vector2 OnScreen(Component c) => camera.WorldToScreenPoint(c.transform.position);
			var region = game.map.groupWarRegion;
			// Touching the war region hides it and shows its sectors.
			game.map.ProcessTouch(OnScreen(region.region));
			// Waits for the map camera to stop, so the sector's screen point below is where the
			// sector is drawn.
			Assert.True(EngineLoop.RunUntil(() => region.sectors[0].gameObject.activeSelf && !camera.GetComponent<MapCameraController>().IsAnimating(), 10));
			Assert.False(region.region.gameObject.activeSelf);

			game.map.ProcessTouch(OnScreen(region.sectors[0]));
			var page = UiController.content.window.content.GetComponentInChildren<GroupWarSectorDetailsPage>();
			Assert.Equal(("Rival", "3"), (page.owner.text, page.unitCount.text));
			// Starting the battle opens the start screen of the group-war battle controller, not
			// of the town.
			Scenes.Press(page.startBattle);
			var start = game.groupWar.battleController.battleStart;
			Assert.True(EngineLoop.RunUntil(() => start.gameObject.activeInHierarchy, 10));
			// The sector's state of 100 is shown as "100%", and its trooper2 stands on the
			// defender's slot 0.
			Assert.Equal(("100%", "trooper2"), (start.groupWarStateText.text, start.defenderPositions[0].unitModel.type));
			Assert.Empty(_errors);
		}
	}
}
