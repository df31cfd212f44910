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
	[Collection("Engine")]
	public class TownJobTests : IDisposable
	{
		readonly List<string> _errors = new List<string>();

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
			if (type == LogType.Exception || type == LogType.Assert)
				_errors.Add(text);
		}

		/// <summary>
		/// The host's Game scene (or none, where build makes the scene) with what build adds,
		/// started, for a player who has given his name (the name prompt comes back with every
		/// change of a nameless player).
		/// </summary>
		void Start(Action build, bool hostGame = true)
		{
			Scenes.StartApp(() =>
			{
				if (hostGame)
					Host.Scenes.BuildGame();
				build();
			});
			ServerChanges("user", user => user["name"] = "Mayor");
			new Refresh().Run();
			Assert.True(EngineLoop.RunUntil(() => Models.user.name == "Mayor", 5));
			_requests = Server.Requests().Count;
			_errors.Clear(); // the earlier scene's teardown is no part of the job
		}

		static int _requests;

		/// <summary>A window page as the scene keeps it: under the window's content, tagged, hidden.</summary>
		static T Page<T>(string tag) where T : Component
		{
			return Tagged<T>(UiController.content.window.content, tag);
		}

		/// <summary>A fullscreen window as the scene keeps it: under the overlay's controller, tagged, hidden.</summary>
		static T Fullscreen<T>(string tag) where T : Component
		{
			return Tagged<T>(UiController.overlay.fullscreenWindow.gameObject, tag);
		}

		/// <summary>Added while the parent is inactive, so nothing starts before the scene shows it.</summary>
		static T Tagged<T>(GameObject parent, string tag) where T : Component
		{
			bool active = parent.activeSelf;
			parent.SetActive(false);
			var component = Host.Scenes.Add<T>(parent, tag);
			component.tag = tag;
			component.gameObject.SetActive(false);
			parent.SetActive(active);
			return component;
		}

		/// <summary>The server's model with a newer version and the change, sent as a modelsEvent with the next reply.</summary>
		static void ServerChanges(string model, Action<JsonObject> change)
		{
			var now = Server.Model(model).AsObject();
			now["version"] = (int)now["version"] + 100;
			change(now);
			Server.AddEvent(new JsonObject { ["$type"] = "modelsEvent", [model] = now }.ToJsonString());
		}

		/// <summary>A job from started seconds ago (negative) to end seconds from now.</summary>
		static JsonObject Next(int id, string clazz, string type, double end, int num = 1, double started = 0)
		{
			return new JsonObject
			{
				["nextID"] = id, ["clazz"] = clazz, ["type"] = type, ["num"] = num, ["total"] = num, ["completed"] = 0,
				["dtStart"] = DateTime.UtcNow.AddSeconds(started).ToString("o"), ["dtEnd"] = DateTime.UtcNow.AddSeconds(end).ToString("o")
			};
		}

		/// <summary>A prefab as Unity keeps it: outside the scene, not started, copied by the program.</summary>
		static T Prefab<T>() where T : Component
		{
			var prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
			return Host.Scenes.Add<T>(prefabs, typeof(T).Name);
		}

		static ReceivedRequest Sent(string action, int count = 1)
		{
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
			Assert.True(dialog.gameObject.activeSelf && dialog.btn1.interactable);
			dialog.btn1.onClick.Invoke();
		}

		[Fact]
		public void ABuildingIsUpgradedFromItsMenuBoughtAndStartedWhenTheSlotIsTakenAndFinishedWithCoins()
		{
			BuildItem walls = null, barracks = null;
			Start(() =>
			{
				Page<BuildingUpgradePage>("buildingUpgrade");
				var build = UiController.overlay.build;
				Host.Scenes.Add<Button>(build.tabs.gameObject, "Buildings").tag = "buildings";
				var items = Tagged<BuildPageItems>(build.pages.gameObject, "buildings");
				walls = Host.Scenes.Add<BuildItem>(items.gameObject, "wall");
				barracks = Host.Scenes.Add<BuildItem>(items.gameObject, "barracks");
				items.buildItems = new[] { walls, barracks };
			});
			UiController.headUpDisplay.ShowBuildingMenu("main");
			UiController.headUpDisplay.buildingMenu._btnInfo.onClick.Invoke();
			var page = UiController.content.window.content.GetComponentInChildren<BuildingUpgradePage>();
			Assert.Equal("Upgrade", page.btnUpgrade.label.text);

			ServerChanges("town", town => town["next"] = new JsonObject { ["7"] = Next(7, "building", "main", 36000), ["8"] = Next(8, "building", "barracks", 60) });
			page.OnUpgradeButtonClick();
			Assert.Equal("main", Sent("upgradeBuilding").fields["type"]);
			Assert.True(EngineLoop.RunUntil(() => page.btnUpgrade.label.text == "Finish for 120 coins", 5));

			// 120 coins are more than the player's 100: the coin shop opens instead.
			page.OnUpgradeButtonClick();
			Sent("getPay3Url");
			Assert.True(EngineLoop.RunUntil(() => Application.openedUrls.Contains("https://pay.example/coins"), 5));

			UiController.overlay.ShowBuild("buildings");
			Assert.Equal("Start for 10 coins", walls.btnUpgrade.label.text);
			walls.OnUpgradeButtonClick();
			ConfirmDialog();
			Assert.Equal("wall", Sent("buyAndStartBuilding").fields["type"]);

			barracks.OnUpgradeButtonClick();
			ConfirmDialog();
			Assert.Equal("8", Sent("finishNext").fields["nextID"]);
			Assert.DoesNotContain(Requests(), r => r.action == "finishNext" && r.fields["nextID"] == "7");
			Assert.Empty(_errors);
		}

		[Fact]
		public void TheJobQueueCountsDownTheRunningJobsCountsUnitsFinishedHereAndFinishesAJobWithCoins()
		{
			Start(() =>
			{
				var list = Page<NextListPage>("nextList");
				list.itemContainer = Host.Scenes.Add<GridLayoutGroup>(list.gameObject, "Items");
				list.itemPrefab = Prefab<NextListItem>();
			});
			ServerChanges("town", town => town["next"] = new JsonObject { ["3"] = Next(3, "building", "main", 90), ["4"] = Next(4, "unitBattle", "trooper", 2, 10, -18) });
			new Refresh().Run();
			Sent("refresh");
			Assert.True(EngineLoop.RunUntil(() => Models.town.next.Count == 2, 5));

			Window.Show("nextList");
			var items = UiController.content.window.content.GetComponentsInChildren<NextListItem>();
			Assert.Equal(new[] { "Finish for 1", "1 units" }, new[] { items[0]._textComplete.text, items[1]._textValue.text });
			var countdown = items[0]._textCountdown.text;
			Assert.StartsWith("01m 2", countdown);
			Assert.True(EngineLoop.RunUntil(() => items[1]._textValue.text == "0 units" && items[0]._textCountdown.text != countdown, 5));
			Assert.Equal(10, Models.town.next[4].completed);

			items[0].Complete();
			Assert.Equal("3", Sent("finishNext").fields["nextID"]);
			Assert.Empty(_errors);
		}

		[Fact]
		public void UnitsAreRecruitedBoughtAndStartedWhenMoneyIsShortAndFinishedWithCoins()
		{
			Start(() => Page<RecruitUnitsPage>("barracks"));
			Window.Show("barracks");
			var page = UiController.content.window.content.GetComponentInChildren<RecruitUnitsPage>();
			Assert.Equal(new[] { "Recruit", "10" }, new[] { page.btnRecruit.label.text, page.inputNum.text });

			ServerChanges("town", town => town["wares"]["money"] = 100);
			page.OnRecruitButtonClick();
			var recruit = Sent("recruitUnits");
			Assert.Equal(new[] { "battle", "10" }, new[] { recruit.fields["class"], recruit.fields["num"] });
			Assert.True(EngineLoop.RunUntil(() => page.btnRecruit.label.text == "Start for 3 coins", 5));

			ServerChanges("town", town =>
			{
				town["recruitableUnits"]["battle"] = 0;
				town["next"] = new JsonObject { ["5"] = Next(5, "unitBattle", "trooper", 60, 10) };
			});
			page.OnRecruitButtonClick();
			ConfirmDialog();
			Assert.Equal("10", Sent("buyAndStartUnits").fields["num"]);
			Assert.True(EngineLoop.RunUntil(() => page.btnRecruit.label.text == "Finish for 1 coins", 5));

			page.OnRecruitButtonClick();
			ConfirmDialog();
			Assert.Equal("5", Sent("finishNext").fields["nextID"]);
			Assert.Empty(_errors);
		}

		[Fact]
		public void TrainingChangesStayLocalUntilSavedAndAUnitsResetIsBoughtWithMoneyOrCoins()
		{
			Training training = null;
			TrainingUnit trooper = null;
			Start(() =>
			{
				training = Fullscreen<Training>("training");
				training.skillManager.gameObject.SetActive(true);
				trooper = Host.Scenes.Add<TrainingUnit>(training.gameObject, "trooper");
				trooper.type = "trooper";
				trooper.parent = training;
				training.skillManager.navigation = new[] { trooper };
				training.skillManager.unitDisplay.unit = Host.Scenes.Add<TrainingUnit>(training.skillManager.unitDisplay.gameObject, "Unit");
			});
			UiController.headUpDisplay.ShowBuildingMenu("training");
			UiController.headUpDisplay.buildingMenu._btnTraining.onClick.Invoke();
			var skills = training.skillManager;
			trooper.OnClick();
			skills.OnPowerUp();
			skills.OnPowerUp();
			Assert.Equal(new[] { "+2%", "+2%" }, new[] { skills.powerDisplay.text, trooper.powerBonus.text });
			Assert.True(skills.saveButton.interactable);
			Assert.DoesNotContain(Requests(), r => r.action == "setTraining");

			ServerChanges("town", town => town["training"]["trooper"]["power"] = 2);
			skills.OnClickSave();
			Assert.Contains("\"trooper\":{\"power\":2,\"health\":0,\"medEvac\":0}", Sent("setTraining").fields["params"]);
			Assert.True(EngineLoop.RunUntil(() => !skills.saveButton.interactable, 5));

			// 8,000 money for the reset, 1,000 there: 42 coins.
			Assert.True(skills.resetUnitButton.gameObject.activeSelf);
			skills.OnClickResetUnit();
			ConfirmDialog();
			Assert.Equal("trooper", Sent("buyAndStartTrainingReset").fields["type"]);

			ServerChanges("town", town => town["wares"]["money"] = 9000);
			new Refresh().Run();
			Assert.True(EngineLoop.RunUntil(() => Models.town.wares.money == 9000, 5));
			skills.OnClickResetUnit();
			Assert.Equal("trooper", Sent("buyTrainingReset").fields["type"]);
			Assert.Empty(_errors);
		}

		[Fact]
		public void DecorationsAreBoughtWithMoneyOrCoinsThenPutUpAndTakenDown()
		{
			DecorationPage page = null;
			Start(() =>
			{
				var build = UiController.overlay.build;
				Host.Scenes.Add<Button>(build.tabs.gameObject, "Decorations").tag = "decorations";
				page = Tagged<DecorationPage>(build.pages.gameObject, "decorations");
				page.prefab = Prefab<DecorationItem>();
				page.container.SetActive(true);
			});
			UiController.overlay.ShowBuild("decorations");
			var items = page.container.GetComponentsInChildren<DecorationItem>();
			Assert.Equal(new[] { "Fountain", "Statue", "Tower" }, items.Select(i => i.titleText.text));
			Assert.Equal(new[] { "Buy", "Buy for 24 coins" }, items.Take(2).Select(i => i.btnUpgrade.label.text));
			Assert.Equal("Take down", items[2].btnActivateText.text);

			ServerChanges("user", user => user["townDecorationInventory"] = new JsonObject { ["1"] = false, ["2"] = true });
			items[0].OnClick();
			Assert.Equal("2", Sent("buyTownDecoration").fields["id"]);
			items[1].OnClick();
			ConfirmDialog();
			Assert.Equal("3", Sent("buyAndStartTownDecoration").fields["id"]);
			Assert.Equal(new[] { "Take down", "Put up" }, new[] { items[0].btnActivateText.text, items[2].btnActivateText.text });

			items[0].OnClick();
			Assert.Equal("2", Sent("deactivateTownDecoration").fields["id"]);
			items[2].OnClick();
			Assert.Equal("1", Sent("activateTownDecoration").fields["id"]);
			Assert.Empty(_errors);
		}

		[Fact]
		public void TheVisitorsOfADecorationAreListedAndVisitedAndTheirDecorationsWaresBought()
		{
			GameScene scene = null;
			VisitorsPage visitors = null;
			VisitDecorationPage wares = null;
			DecorationController fountain = null;
			Start(() =>
			{
				scene = new GameScene();
				var pages = scene.root.GetComponentInChildren<Window>(true).content;
				visitors = Tagged<VisitorsPage>(pages, "visitors");
				visitors.scroller = Host.Scenes.Scroller<VisitorsScroller, VisitorEntry>(visitors.gameObject);
				visitors.scroller.GetComponent<InfiniteScroll>().itemBase.GetComponent<VisitorEntry>().visitorLogo.avatarLogoPrefab = Prefab<AvatarLogo>();
				wares = Tagged<VisitDecorationPage>(pages, "visitDecoration");
				wares.warePrefab = Prefab<VisitDecorationWare>();
				wares.container.SetActive(true);
				fountain = GameScene.Add<DecorationController>(scene.town.gameObject, "Fountain", true, "decoration", d => d.decorationID = 2);
				scene.town.townDecorations = new[] { scene.decoration, fountain };
				scene.Build();
			}, false);
			scene.decoration.OnClickShowVisitors();
			Assert.Equal("1", Sent("getVisitors").fields["decorationID"]);
			Assert.True(EngineLoop.RunUntil(() => visitors.scroller.gameObject.activeInHierarchy, 5));
			var visitor = visitors.scroller.GetComponentInChildren<VisitorEntry>();
			Assert.Equal("Visitor", visitor.visitorName.text);

			visitor.OnButtonClicked();
			Assert.True(EngineLoop.RunUntil(() => scene.town.GetOwner()?.userID == 1003 && !scene.town.cameraController.screenFader.gameObject.activeSelf, 5));
			Assert.True(fountain.gameObject.activeSelf && !scene.decoration.gameObject.activeSelf);
			fountain.OnClickVisit();
			var offers = wares.container.GetComponentsInChildren<VisitDecorationWare>();
			Assert.Equal(new[] { "Buy", "Buy for 24 coins" }, offers.Select(o => o.btnBuy.label.text));

			offers[0].OnBuyButtonClicked();
			var bought = Sent("buyDecorationWare");
			Assert.Equal(new[] { "1003", "2", "money" }, new[] { bought.fields["userID"], bought.fields["decorationID"], bought.fields["wareType"] });
			Assert.True(EngineLoop.RunUntil(() => offers[0].countdownContainer.activeSelf, 5));
			Assert.True(scene.town.GetOwner().townVisits.ContainsKey("money"));

			offers[1].OnBuyButtonClicked();
			ConfirmDialog();
			Assert.Equal("oil", Sent("buyAndStartDecorationWare").fields["wareType"]);

			GameController.instance.ViewBackInstant();
			Assert.True(EngineLoop.RunUntil(() => visitors.gameObject.activeInHierarchy, 5));
			Assert.True(scene.decoration.gameObject.activeSelf && !fountain.gameObject.activeSelf);
			Assert.Empty(_errors);
		}

		[Fact]
		public void TheMoneyOverviewShowsProductionStorageAndTheProducersAndTheBarsFollowTheModels()
		{
			GameScene scene = null;
			MoneyPage money = null;
			ResourceBar resources = null;
			RankBar rank = null;
			Start(() =>
			{
				scene = new GameScene();
				money = Tagged<MoneyPage>(scene.root.GetComponentInChildren<Window>(true).content, "moneyOverview");
				money.moneyInfoPrefab = Prefab<MoneyInfoItem>();
				var hud = scene.root.GetComponentInChildren<HeadUpDisplayController>(true).main;
				resources = Host.Scenes.Add<ResourceBar>(hud, "ResourceBar");
				rank = Host.Scenes.Add<RankBar>(hud, "RankBar");
				rank.slider.maxValue = 100; // the rank's progress in percent
				scene.Build();
			}, false);
			Assert.Equal(new[] { "1.00k", "100" }, new[] { resources.money.text, resources.coins.text });

			Window.Show("moneyOverview");
			var energy = Models.town.GetEnergyLevel().ToString("P0");
			Assert.Equal(new[] { "100 / h", energy, "1,000 / 5,000", 0.2f.ToString("P0") },
				new[] { money.productionText.text, money.productionPercent.text, money.storageText.text, money.storagePercent.text });
			var producer = money.moneyInfoContainer.GetComponentInChildren<MoneyInfoItem>();
			Assert.Equal(new[] { "1", "100 / h", "50 / 100" }, new[] { producer.levelText.text, producer.productionDisplay.text, producer.storageText.text });
			Assert.Single(money.moneyInfoContainer.GetComponentsInChildren<MoneyInfoItem>());

			ServerChanges("town", town => town["wares"]["money"] = 400);
			ServerChanges("user", user => { user["coin"] = 90; user["rankPoints"] = 50; user["name"] = "Mayor"; });
			new Refresh().Run();
			Assert.True(EngineLoop.RunUntil(() => resources.money.text == "400", 5));
			Assert.Equal(new[] { "-600", "90", "400 / 5,000" }, new[] { resources.moneyFlyer.flyerText.text, resources.coins.text, money.storageText.text });
			Assert.Equal(50, rank.slider.value);
			Assert.Empty(_errors);
		}
	}
}
