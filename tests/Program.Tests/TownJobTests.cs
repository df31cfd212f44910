/*
 * Drives the host's Game scene end to end through its UI, checking the requests the client sends
 * and the texts it shows. Each test calls Start, then uses ServerChanges to queue changes to the
 * fake server's models, taps buttons and pages, and waits on EngineLoop. A queued change reaches
 * the client only with the next reply, so tests press a button or run Refresh after queuing it.
 * Sent and Requests count from the index that Start stores in _requests, so they see only requests
 * the test itself caused. Exceptions and failed asserts the engine logs go into _errors, and every
 * test ends by asserting that list is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using drataVio.core.actions;
using drataVio.models;
using drataVio.town;
using scene;
using GameServer;
using prefabs;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// The "Engine" collection keeps these tests from running in parallel with each other, since
	/// they share static engine state such as UiController, Models and the server's request list.
	/// </summary>
	[Collection("Engine")]
	public class TownJobTests : IDisposable
	{
		/// <summary>
		/// Holds the text of every exception or assert logged between construction and Dispose,
		/// filled by OnLogged.
		/// </summary>
		readonly List<string> _errors = new List<string>();

		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets a fresh list and its own
		/// subscription, which Dispose removes so a finished test stops collecting.
		/// </summary>
		public TownJobTests()
		{
			Debug.logged += OnLogged;
		}

		public void Dispose()
		{
			Debug.logged -= OnLogged;
		}

		void OnLogged(LogType type, string text)
		{
			// Only exceptions and asserts count as failures; plain logs and warnings are ignored.
			if (type == LogType.Exception || type == LogType.Assert)
				_errors.Add(text);
		}

		/// <summary>
		/// The host's Game scene, started, for a player who has given his name (the name prompt
		/// comes back with every change of a nameless player).
		/// </summary>
		void Start()
		{
			// The name change is queued before Refresh so it comes back with that refresh's reply,
			// and waiting for Models.user.name proves the reply was applied.
			Scenes.StartApp(Host.Scenes.BuildGame);
			ServerChanges("user", user => user["name"] = "Mayor");
			new Refresh().Run();
			Assert.True(EngineLoop.RunUntil(() => Models.user.name == "Mayor", 5));
			// Everything sent up to here, the refresh included, is excluded from Requests and Sent
			// from now on.
			_requests = Server.Requests().Count;
			_errors.Clear(); // the earlier scene's teardown is no part of the job
		}

		/// <summary>
		/// Static because the static helpers read it, and reset by every Start.
		/// </summary>
		static int _requests;

		/// <summary>A child of the parent by its name (pages and tabs are named by their tag), with its T.</summary>
		static T Find<T>(Component parent, string name) where T : Component
		{
			// Transform.Find returns null for a missing child, so a wrong name ends in a null
			// reference rather than a failed assertion.
			return parent.transform.Find(name).GetComponent<T>();
		}

		static T Page<T>(string tag) where T : Component
		{
			// Pages are direct children of the content window's content transform.
			return Find<T>(UiController.content.window.content.transform, tag);
		}

		static void Tap(Component parent, string button)
		{
			// Invoking onClick directly runs the listeners even if the button is not interactable.
			Find<Button>(parent, button).onClick.Invoke();
		}

		/// <summary>The server's model with a newer version and the change, sent as a modelsEvent with the next reply.</summary>
		static void ServerChanges(string model, Action<JsonObject> change)
		{
			// The version is raised by 100 so the client takes the sent model as newer than its
			// copy.
			var now = Server.Model(model).AsObject();
			now["version"] = (int)now["version"] + 100;
			change(now);
			// "$type" names the event kind, and the whole model goes under its own name; the
			// server delivers it with its next reply.
			Server.AddEvent(new JsonObject { ["$type"] = "modelsEvent", [model] = now }.ToJsonString());
		}

		/// <summary>A job from started seconds ago (negative) to end seconds from now.</summary>
		static JsonObject Next(int id, string clazz, string type, double end, int num = 1, double started = 0)
		{
			// total equals num and completed starts at 0. With started = -18 and end = 2, the job
			// began 18 seconds ago and ends in 2, both written in UTC round-trip format.
			return new JsonObject
			{
				["nextID"] = id, ["clazz"] = clazz, ["type"] = type, ["num"] = num, ["total"] = num, ["completed"] = 0,
				["dtStart"] = DateTime.UtcNow.AddSeconds(started).ToString("o"), ["dtEnd"] = DateTime.UtcNow.AddSeconds(end).ToString("o")
			};
		}

		static ReceivedRequest Sent(string action, int count = 1)
		{
			// Waits for at least count requests of the action and, on failure, lists every action
			// sent; the latest matching request is returned.
			Assert.True(EngineLoop.RunUntil(() => Requests().Count(r => r.action == action) >= count, 10), action + " not sent; sent: " + string.Join(", ", Requests().Select(r => r.action)));
			return Requests().Last(r => r.action == action);
		}

		/// <summary>The requests the client sent since the scene started.</summary>
		static IEnumerable<ReceivedRequest> Requests()
		{
			return Server.Requests().Skip(_requests);
		}

		static void ConfirmDialog()
		{
			var dialog = UiController.overlay.dialog;
			// Invoke would ignore a disabled button, so the dialog must be shown and its first
			// button enabled before it is pressed.
			Assert.True(dialog.gameObject.activeSelf && dialog.btn1.interactable);
			dialog.btn1.onClick.Invoke();
		}

		[Fact]
		public void ABuildingIsUpgradedFromItsMenuBoughtAndStartedWhenTheSlotIsTakenAndFinishedWithCoins()
		{
			Start();
			var hud = UiController.headUpDisplay;
			hud.ShowBuildingMenu("main");
			hud.buildingMenu._btnInfo.onClick.Invoke();
			var page = Page<BuildingUpgradePage>("buildingUpgrade");
			Assert.True(page.gameObject.activeInHierarchy);
			Assert.Equal("Upgrade", page.btnUpgrade.label.text);

			// Job 7 upgrades the main building with 36000 seconds left, and job 8 the barracks
			// with 60; both come back with the upgradeBuilding reply, which turns the button into
			// a coin finish.
			ServerChanges("town", town => town["next"] = new JsonObject { ["7"] = Next(7, "building", "main", 36000), ["8"] = Next(8, "building", "barracks", 60) });
			page.btnUpgrade.button.onClick.Invoke();
			Assert.Equal("main", Sent("upgradeBuilding").fields["type"]);
			Assert.True(EngineLoop.RunUntil(() => page.btnUpgrade.label.text == "Finish for 120 coins", 5));

			// 120 coins are more than the player's 100: the coin shop opens instead.
			page.btnUpgrade.button.onClick.Invoke();
			// The pay URL request is made first, and the test waits for the URL to be opened with
			// its reply.
			Sent("getPay3Url");
			Assert.True(EngineLoop.RunUntil(() => Application.openedUrls.Contains("https://pay.example/coins"), 5));

			Tap(hud.main.transform, "Build");
			var cards = Find<Transform>(UiController.overlay.build.pages, "buildings");
			Assert.True(cards.gameObject.activeInHierarchy);
			var walls = Find<BuildItem>(cards, "wall");
			// Walls have no running job and cannot be paid from here, so the card offers a coin
			// start that needs confirming.
			Assert.Equal("Start for 10 coins", walls.btnUpgrade.label.text);
			walls.btnUpgrade.button.onClick.Invoke();
			ConfirmDialog();
			Assert.Equal("wall", Sent("buyAndStartBuilding").fields["type"]);

			// The barracks already have job 8 running, so its button finishes that job, and job 7
			// must stay untouched.
			Find<BuildItem>(cards, "barracks").btnUpgrade.button.onClick.Invoke();
			ConfirmDialog();
			Assert.Equal("8", Sent("finishNext").fields["nextID"]);
			Assert.DoesNotContain(Requests(), r => r.action == "finishNext" && r.fields["nextID"] == "7");

			// An outpost's building, shown after one whose requirement is unmet, shows no requirement.
			ServerChanges("town", town => town["buildings"]["main"]["buildingRequirements"] = new JsonObject { ["radome"] = 5 });
			// Refresh carries the queued requirement; the wait proves the model has it before the
			// menus are opened.
			new Refresh().Run();
			Assert.True(EngineLoop.RunUntil(() => Models.town.buildings["main"].buildingRequirements.Count == 1, 5));
			hud.ShowBuildingMenu("main");
			hud.buildingMenu._btnInfo.onClick.Invoke();
			// The same page object is reused for the oil building, so its requirement container
			// must be turned off again, not left from main.
			Assert.True(page.requirementContainer.activeSelf);
			hud.ShowBuildingMenu("oil");
			hud.buildingMenu._btnInfo.onClick.Invoke();
			Assert.False(page.requirementContainer.activeSelf);
			Assert.Empty(_errors);
		}

		[Fact]
		public void TheJobQueueCountsDownTheRunningJobsCountsUnitsFinishedHereAndFinishesAJobWithCoins()
		{
			Start();
			// Job 3 runs 90 more seconds. Job 4 recruits 10 troopers from 18 seconds ago to 2
			// seconds ahead, so it ends during the test.
			ServerChanges("town", town => town["next"] = new JsonObject { ["3"] = Next(3, "building", "main", 90), ["4"] = Next(4, "unitBattle", "trooper", 2, 10, -18) });
			new Refresh().Run();
			Sent("refresh");
			Assert.True(EngineLoop.RunUntil(() => Models.town.next.Count == 2, 5));

			Tap(UiController.headUpDisplay.main.transform, "NextList");
			var items = Page<NextListPage>("nextList").GetComponentsInChildren<NextListItem>();
			// Item 0 is job 3 with its coin price, and item 1 is job 4 with units still to come.
			Assert.Equal(new[] { "Finish for 1", "1 units" }, new[] { items[0]._textComplete.text, items[1]._textValue.text });
			var countdown = items[0]._textCountdown.text;
			// 90 seconds left shows as a minute and some twenty-odd seconds, whatever the exact
			// tick.
			Assert.StartsWith("01m 2", countdown);
			// Once job 4's end passes, the list shows 0 units while job 3's countdown has moved
			// on.
			Assert.True(EngineLoop.RunUntil(() => items[1]._textValue.text == "0 units" && items[0]._textCountdown.text != countdown, 5));
			// The completed count was raised by the client itself, since no change came from the
			// server.
			Assert.Equal(10, Models.town.next[4].completed);

			items[0]._buttonComplete.onClick.Invoke();
			Assert.Equal("3", Sent("finishNext").fields["nextID"]);
			Assert.Empty(_errors);
		}

		[Fact]
		public void UnitsAreRecruitedBoughtAndStartedWhenMoneyIsShortAndFinishedWithCoins()
		{
			Start();
			var hud = UiController.headUpDisplay;
			hud.ShowBuildingMenu("barracks");
			hud.buildingMenu._btnBarracks.onClick.Invoke();
			var page = Page<RecruitUnitsPage>("barracks");
			Assert.True(page.gameObject.activeInHierarchy);
			Assert.Equal(new[] { "Recruit", "10" }, new[] { page.btnRecruit.label.text, page.inputNum.text });

			// The money queued here arrives with the recruitUnits reply and is too little for 10
			// troopers, so the button turns into a coin start.
			ServerChanges("town", town => town["wares"]["money"] = 100);
			Scenes.Press(page.btnRecruit.button);
			var recruit = Sent("recruitUnits");
			Assert.Equal(new[] { "battle", "10" }, new[] { recruit.fields["class"], recruit.fields["num"] });
			Assert.True(EngineLoop.RunUntil(() => page.btnRecruit.label.text == "Start for 3 coins", 5));

			// No units left to recruit, plus a running job 5 for 10 troopers, both delivered with
			// the buyAndStartUnits reply.
			ServerChanges("town", town =>
			{
				town["recruitableUnits"]["battle"] = 0;
				town["next"] = new JsonObject { ["5"] = Next(5, "unitBattle", "trooper", 60, 10) };
			});
			Scenes.Press(page.btnRecruit.button);
			ConfirmDialog();
			Assert.Equal("10", Sent("buyAndStartUnits").fields["num"]);
			// With job 5 running, the same button now offers to finish it with coins.
			Assert.True(EngineLoop.RunUntil(() => page.btnRecruit.label.text == "Finish for 1 coins", 5));

			Scenes.Press(page.btnRecruit.button);
			ConfirmDialog();
			Assert.Equal("5", Sent("finishNext").fields["nextID"]);
			Assert.Empty(_errors);
		}

		[Fact]
		public void TrainingChangesStayLocalUntilSavedAndAUnitsResetIsBoughtWithMoneyOrCoins()
		{
			Start();
			var hud = UiController.headUpDisplay;
			hud.ShowBuildingMenu("training");
			hud.buildingMenu._btnTraining.onClick.Invoke();
			var skills = Find<Training>(UiController.overlay.fullscreenWindow, "training").skillManager;
			Assert.True(skills.gameObject.activeInHierarchy);
			var trooper = skills.navigation.Single(u => u.type == "trooper");
			trooper.GetComponent<Button>().onClick.Invoke();
			// Each press adds one point, shown as 1% on both the skill display and the unit's
			// entry.
			skills.powerUp.onClick.Invoke();
			skills.powerUp.onClick.Invoke();
			Assert.Equal(new[] { "+2%", "+2%" }, new[] { skills.powerDisplay.text, trooper.powerBonus.text });
			Assert.True(skills.saveButton.interactable);
			// Unsaved points stay on the client: nothing is sent before Save.
			Assert.DoesNotContain(Requests(), r => r.action == "setTraining");

			// The server's training matches the save and arrives with its reply, after which Save
			// turns off because nothing is left unsaved.
			ServerChanges("town", town => town["training"]["trooper"]["power"] = 2);
			skills.saveButton.onClick.Invoke();
			// The params field is a JSON string that holds each unit's training values.
			Assert.Contains("\"trooper\":{\"power\":2,\"health\":0,\"medEvac\":0}", Sent("setTraining").fields["params"]);
			Assert.True(EngineLoop.RunUntil(() => !skills.saveButton.interactable, 5));

			// 8,000 money for the reset, 1,000 there: 42 coins.
			Assert.True(skills.resetUnitButton.gameObject.activeSelf);
			skills.resetUnitButton.button.onClick.Invoke();
			ConfirmDialog();
			Assert.Equal("trooper", Sent("buyAndStartTrainingReset").fields["type"]);

			// With 9000 money the reset is bought with money, so no confirmation dialog comes up.
			ServerChanges("town", town => town["wares"]["money"] = 9000);
			new Refresh().Run();
			Assert.True(EngineLoop.RunUntil(() => Models.town.wares.money == 9000, 5));
			skills.resetUnitButton.button.onClick.Invoke();
			Assert.Equal("trooper", Sent("buyTrainingReset").fields["type"]);

			// A bought reset (the unit's, then all units') frees the unsaved point it discards too:
			// from the saved 0, down wraps to all 10 points.
			foreach (var reset in new[] { skills.resetUnitButton, skills.resetAllButton })
			{
				// Each pass restores the saved power of 2 and the money, and waits until the model
				// has them.
				ServerChanges("town", town => { town["wares"]["money"] = 9000; town["training"]["trooper"]["power"] = 2; });
				new Refresh().Run();
				Assert.True(EngineLoop.RunUntil(() => Models.town.training["trooper"].power == 2, 5));
				// Adds an unsaved third point before the reset.
				skills.powerUp.onClick.Invoke();
				// Money is queued again so it comes back with the reset's reply.
				ServerChanges("town", town => town["wares"]["money"] = 9000);
				reset.button.onClick.Invoke();
				// Only the all-units reset asks for confirmation.
				if (reset == skills.resetAllButton)
					ConfirmDialog();
				Assert.True(EngineLoop.RunUntil(() => Models.town.training["trooper"].power == 0, 5));
				// One step down from 0 wraps around to 10 points, so the display shows +10%.
				skills.powerDown.onClick.Invoke();
				Assert.Equal("+10%", skills.powerDisplay.text);
			}
			Assert.Empty(_errors);
		}

		[Fact]
		public void DecorationsAreBoughtWithMoneyOrCoinsThenPutUpAndTakenDown()
		{
			Start();
			var build = UiController.overlay.build;
			Tap(UiController.headUpDisplay.main.transform, "Build");
			Tap(build.tabs, "decorations");
			var page = Find<DecorationPage>(build.pages, "decorations");
			Assert.True(page.gameObject.activeInHierarchy);
			var items = page.container.GetComponentsInChildren<DecorationItem>();
			// Listed order: the first is bought with money, the second with 24 coins, and the
			// third is owned and up.
			Assert.Equal(new[] { "Fountain", "Statue", "Tower" }, items.Select(i => i.titleText.text));
			Assert.Equal(new[] { "Buy", "Buy for 24 coins" }, items.Take(2).Select(i => i.btnUpgrade.label.text));
			Assert.Equal("Take down", items[2].btnActivateText.text);

			ServerChanges("user", user => user["townDecorationInventory"] = new JsonObject { ["1"] = false, ["2"] = true });
			items[0].GetComponent<Button>().onClick.Invoke();
			// The requests show the listed items carry ids 2, 3 and 1.
			Assert.Equal("2", Sent("buyTownDecoration").fields["id"]);
			items[1].GetComponent<Button>().onClick.Invoke();
			ConfirmDialog();
			Assert.Equal("3", Sent("buyAndStartTownDecoration").fields["id"]);
			// The bought items' buttons change along with the inventory that arrived with the buy
			// replies.
			Assert.Equal(new[] { "Take down", "Put up" }, new[] { items[0].btnActivateText.text, items[2].btnActivateText.text });

			items[0].GetComponent<Button>().onClick.Invoke();
			Assert.Equal("2", Sent("deactivateTownDecoration").fields["id"]);
			items[2].GetComponent<Button>().onClick.Invoke();
			Assert.Equal("1", Sent("activateTownDecoration").fields["id"]);
			Assert.Empty(_errors);
		}

		[Fact]
		public void TheVisitorsOfADecorationAreListedAndVisitedAndTheirDecorationsWaresBought()
		{
			Start();
			var town = GameController.instance.town;
			// The first decoration belongs to the player's town and the second is shown only in
			// the visited town.
			DecorationController own = town.townDecorations[0], fountain = town.townDecorations[1];
			own.OnClickShowVisitors();
			Assert.Equal("1", Sent("getVisitors").fields["decorationID"]);
			var visitors = Page<VisitorsPage>("visitors");
			Assert.True(EngineLoop.RunUntil(() => visitors.scroller.gameObject.activeInHierarchy, 5));
			var visitor = visitors.scroller.GetComponentInChildren<VisitorEntry>();
			Assert.Equal("Visitor", visitor.visitorName.text);

			visitor.GetComponent<Button>().onClick.Invoke();
			// The visit is done once the owner is user 1003 and the screen fader is gone.
			Assert.True(EngineLoop.RunUntil(() => town.GetOwner()?.userID == 1003 && !town.cameraController.screenFader.gameObject.activeSelf, 5));
			Assert.True(fountain.gameObject.activeSelf && !own.gameObject.activeSelf);
			fountain.OnClickVisit();
			var offers = Page<VisitDecorationPage>("visitDecoration").container.GetComponentsInChildren<VisitDecorationWare>();
			Assert.Equal(new[] { "Buy", "Buy for 24 coins" }, offers.Select(o => o.btnBuy.label.text));

			Scenes.Press(offers[0].btnBuy.button);
			var bought = Sent("buyDecorationWare");
			Assert.Equal(new[] { "1003", "2", "money" }, new[] { bought.fields["userID"], bought.fields["decorationID"], bought.fields["wareType"] });
			// A bought ware shows its countdown, hides its buy button and adds a money entry to
			// the owner's visits.
			Assert.True(EngineLoop.RunUntil(() => offers[0].countdownContainer.activeSelf, 5));
			Assert.False(offers[0].btnBuy.gameObject.activeInHierarchy);
			Assert.True(town.GetOwner().townVisits.ContainsKey("money"));

			Scenes.Press(offers[1].btnBuy.button);
			ConfirmDialog();
			Assert.Equal("oil", Sent("buyAndStartDecorationWare").fields["wareType"]);

			// Leaving the visited town brings back the visitors page and the player's own
			// decorations.
			Scenes.Press(UiController.headUpDisplay.exitTown.GetComponent<Button>());
			Assert.True(EngineLoop.RunUntil(() => visitors.gameObject.activeInHierarchy, 5));
			Assert.True(own.gameObject.activeSelf && !fountain.gameObject.activeSelf);
			Assert.Empty(_errors);
		}

		[Fact]
		public void TheMoneyOverviewShowsProductionStorageAndTheProducersTheBarsFollowTheModelsAndTheRankBarOpensTheRanks()
		{
			Start();
			var main = UiController.headUpDisplay.main;
			var resources = main.GetComponentInChildren<ResourceBar>(true);
			var rank = main.GetComponentInChildren<RankBar>(true);
			// 1000 money is shortened to "1.00k".
			Assert.Equal(new[] { "1.00k", "100" }, new[] { resources.money.text, resources.coins.text });

			Tap(resources, "Money");
			var money = Page<MoneyPage>("moneyOverview");
			// The energy and storage percentages use the current culture's format; 1,000 of 5,000
			// is 0.2.
			var energy = Models.town.GetEnergyLevel().ToString("P0");
			Assert.Equal(new[] { "100 / h", energy, "1,000 / 5,000", 0.2f.ToString("P0") },
				new[] { money.productionText.text, money.productionPercent.text, money.storageText.text, money.storagePercent.text });
			var producer = money.moneyInfoContainer.GetComponentInChildren<MoneyInfoItem>();
			Assert.Equal(new[] { "1", "100 / h", "50 / 100" }, new[] { producer.levelText.text, producer.productionDisplay.text, producer.storageText.text });
			Assert.Single(money.moneyInfoContainer.GetComponentsInChildren<MoneyInfoItem>());

			// Both changes come back with the same Refresh reply.
			ServerChanges("town", town => town["wares"]["money"] = 400);
			ServerChanges("user", user => { user["coin"] = 90; user["rankPoints"] = 50; user["name"] = "Mayor"; });
			new Refresh().Run();
			Assert.True(EngineLoop.RunUntil(() => resources.money.text == "400", 5));
			// Money went from 1000 to 400, so the flyer shows the difference of -600.
			Assert.Equal(new[] { "-600", "90", "400 / 5,000" }, new[] { resources.moneyFlyer.flyerText.text, resources.coins.text, money.storageText.text });
			Assert.Equal(50, rank.slider.value);

			Tap(main.transform, "RankBar");
			var ranks = Page<RanksPage>("ranksOverview");
			// The first two ranks fill the left column and the next three the right.
			Assert.Equal(new[] { "1", "2" }, ranks.leftCol.GetComponentsInChildren<RankItem>().Select(r => r.rankNumber.text));
			Assert.Equal(new[] { "3", "4", "5" }, ranks.rightCol.GetComponentsInChildren<RankItem>().Select(r => r.rankNumber.text));
			Assert.Equal("50 / 100", ranks.rankPoints.text);
			Assert.Empty(_errors);
		}
	}
}
