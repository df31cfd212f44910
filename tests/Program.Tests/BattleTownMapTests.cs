/*
 * Drives the game's Game scene through its frame loop to check battles, the town, the map and
 * their screens end to end. Each test calls Start first. Start builds the scene and from then on
 * collects every exception the log reports, and Dispose fails the test if any were collected. The
 * tests act through the game's own controllers and UI handlers, or send taps. They then read what
 * the game sent with Sent, or poll with EngineLoop.RunUntil until the screen reaches the expected
 * state. Server data a test edits with EditTown is put back in a finally block, because later
 * tests load the same town.
 */
using System;
using System.Linq;
using System.Reflection;
using battle;
using battle.defense;
using battle.play;
using battle.start;
using drataVio.core;
using drataVio.core.actions;
using drataVio.map;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.town;
using GameServer;
using Newtonsoft.Json.Linq;
using prefabs;
using scene;
using scene.transitions;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
	[Collection("Engine")]
	public class BattleTownMapTests : IDisposable
	{
		/// <summary>
		/// Exception texts from the log since Start, in order; Dispose joins them into its failure
		/// message.
		/// </summary>
		readonly System.Collections.Generic.List<string> _exceptions = new System.Collections.Generic.List<string>();

		/// <summary>The host's Game scene, started; the log is read from then on.</summary>
		GameController Start()
		{
			// The log handler is added inside the start callback, together with the scene build,
			// so exceptions thrown while the Game scene is built are caught too.
			Scenes.StartApp(() =>
			{
				Debug.logged += OnLogged;
				Host.Scenes.BuildGame();
			});
			return GameController.instance;
		}

		/// <summary>
		/// Keeps only exceptions; warnings and errors logged as plain messages do not fail a test.
		/// </summary>
		void OnLogged(LogType type, string text)
		{
			if (type == LogType.Exception)
				_exceptions.Add(text);
		}

		/// <summary>Nothing the frame loop ran threw.</summary>
		public void Dispose()
		{
			// The handler is removed before the assert, so a failing test leaves no handler behind
			// for the next test in the collection.
			Debug.logged -= OnLogged;
			Assert.True(_exceptions.Count == 0, string.Join("\n", _exceptions));
		}

		/// <summary>
		/// Polls with a limit of 10 until the server has received a request with that action, and
		/// returns the latest one; if none arrives, the assert fails with the action's name as its
		/// message.
		/// </summary>
		static ReceivedRequest Sent(string action)
		{
			ReceivedRequest request = null;
			// The lambda stores the match in request on every poll, so the last match found is
			// what is returned.
			Assert.True(EngineLoop.RunUntil(() => (request = Server.Requests().LastOrDefault(r => r.action == action)) != null, 10), action);
			return request;
		}

		/// <summary>Changes the server's town; the next reply carries it.</summary>
		static void EditTown(Action<System.Text.Json.Nodes.JsonNode> edit)
		{
			// Reads the server's current town model, lets the caller edit the node in place, and
			// stores it back; the version is left as it is.
			var town = Server.Model("town");
			edit(town);
			Server.Set("models", "town", town);
		}

		/// <summary>
		/// Loads user 1002 with GetUser, waits with a limit of 10 for the reply, and returns it as
		/// an IProfile; tests use this user as the rival to attack or visit.
		/// </summary>
		static IProfile Rival()
		{
			IUserProfileable rival = null;
			new GetUser(1002).Run(r => rival = r.user);
			Assert.True(EngineLoop.RunUntil(() => rival != null, 10));
			return (IProfile)rival;
		}

		static BoosterController Boosters(GameObject bar)
		{
			// The search includes inactive children, so it finds the booster controller even while
			// the bar is hidden.
			return bar.GetComponentInChildren<BoosterController>(true);
		}

		static BuildingController Building(GameController game, string type)
		{
			// Matches by Unity tag, not by name; First throws if the town has no building with
			// that tag.
			return game.town.buildingList.First(b => b.CompareTag(type));
		}

		static T Page<T>() where T : Page
		{
			// Looks only at the direct children of the window's content and returns the first one
			// carrying a T; the p => p filter relies on Unity's bool conversion, which drops
			// children without the component.
			return UiController.content.window.content.transform.Cast<Transform>().Select(t => t.GetComponent<T>()).First(p => p);
		}

		/// <summary>Picks the unit and amount on the open unit page and submits it.</summary>
		static void Place(BattleUnitPage page, string type, int amount)
		{
			// Fails early if the page is not shown, so a tap that never opened the page is
			// reported here and not as a missing unit button.
			Assert.True(page.gameObject.activeInHierarchy);
			// The unit buttons are children named after the unit type; clicking one selects that
			// type before the slider is set.
			page.unitContainer.Find(type).GetComponent<Button>().onClick.Invoke();
			page.sliderNum.value = amount;
			page.OnSubmitClick();
		}

		static string[] Offered(BattleUnitPage page)
		{
			// Lists, in child order, the names of the unit buttons that are active themselves,
			// which are the types the page offers.
			return page.unitContainer.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
		}

		[Fact]
		public void ABattleReplayRunsInTheFrameLoopToItsEndAndOpensTheReport()
		{
			var game = Start();
			GetBattleInfo.Result battle = null;
			// Battle 77 is the battle whose info the server returns; this test uses the returned
			// result twice.
			new GetBattleInfo(77).Run(r => battle = r);
			Assert.True(EngineLoop.RunUntil(() => battle != null, 10));

			game.town.battleController.ShowPlay().SetData(battle);
			var play = game.town.battleController.battlePlay;
			// Slot 2 of the defender's current stage holds an opponent unit that dies during the
			// replay; slot 0 of the attacker holds the trooper checked afterwards.
			var rival = play.defenderStages.Current()[2].GetUnit();
			var trooper = play.attackerStages.Current()[0].GetUnit();
			Assert.Equal(BattlePartyType.OPPONENT, rival.model.partyType);
			// The replay runs by itself in the frame loop; the test only waits, with a limit of
			// 20, until the report opens.
			Assert.True(EngineLoop.RunUntil(() => UiController.overlay.battleReport.gameObject.activeSelf, 20));

			Assert.Equal(77, UiController.overlay.battleReport.battleID);
			Assert.Equal(3, trooper.model.amount);
			Assert.True(rival.dead);
			// The dead defender's slot holds no unit model once the replay has ended.
			Assert.Null(play.defenderStages.Current()[2].unitModel);

			// A shot over two loops ends at the second loop's last shot (2.19 s), a shot after it at its first loop's (0.16 s).
			var mate = play.attackerStages.Current()[1].GetUnit();
			// ended stays 0 until the shot's callback stores the time, which is what the wait
			// below tests for.
			float shot = Time.time, ended = 0;
			trooper.ShootAt(mate, 4.5f, () => ended = Time.time);
			Assert.True(EngineLoop.RunUntil(() => ended > 0, 10) && ended - shot < 3, "2 loops: " + (ended - shot));
			// Two frames pass so that the second shot starts after the first one is done.
			EngineLoop.RunFrames(2);
			shot = Time.time;
			ended = 0;
			trooper.ShootAt(mate, BattlePlayController.BATTLE_SUBTURN_SEC, () => ended = Time.time);
			Assert.True(EngineLoop.RunUntil(() => ended > 0, 10) && ended - shot < 1, "1 loop: " + (ended - shot));

			// Both sides outlive the last turn: the replay ends in the report all the same.
			FullscreenWindow.Hide();
			// The hidden window and the cleared battle controller let the same result be shown
			// again from the start.
			game.town.battleController.Clear();
			// Sets the third entry of every attacker entry in the first turn to 1; the comment
			// above ties this to both sides living past the last turn.
			battle.battle.turns[0].a.ForEach(shot => shot[2] = 1);
			game.town.battleController.ShowPlay().SetData(battle);
			Assert.True(EngineLoop.RunUntil(() => UiController.overlay.battleReport.gameObject.activeSelf, 20));
		}

		[Fact]
		public void AUnitKilledWhileItsOwnShotRunsDiesAndTheReplayEndsInTheReport()
		{
			// Recon's shot ends first and kills the gunner, whose own shot still runs.
			var game = Start();
			// Server.Set returns the result it replaces; passing null only clears it briefly,
			// because the edited copy is set right after.
			var info = Server.Set("results", "getBattleInfo", null);
			var dies = info.DeepClone();
			dies["battle"] = System.Text.Json.Nodes.JsonNode.Parse(@"{""attacker"": {""startUnits"": {""assault"": 5, ""recon"": 3}, ""endUnits"": {""assault"": 4, ""recon"": 3},
				""boosters"": [], ""positions"": {""assault"": 0, ""recon"": 5}, ""unitBonus"": ""default"", ""unitSkin"": ""alpha""},
				""defender"": {""startUnits"": {""trooper2"": 5, ""gunner"": 5}, ""endUnits"": {}, ""boosters"": [], ""positions"": {""trooper2"": 4, ""gunner"": 5},
				""unitBonus"": ""default"", ""unitSkin"": ""alpha""}, ""medEvac"": 1, ""loot"": {}, ""rankPoints"": 10, ""turns"": [{""a"": [[3, 0, 5], [4, 1, 5]], ""d"": [[1, 3, 1]]}]}");
			// Positions put recon in attacker slot 5 and the gunner in defender slot 5, the units
			// the test's comment describes.
			Server.Set("results", "getBattleInfo", dies);
			GetBattleInfo.Result battle = null;
			try
			{
				new GetBattleInfo(77).Run(r => battle = r);
				Assert.True(EngineLoop.RunUntil(() => battle != null, 10));
			}
			finally
			{
				// The original result is restored even when the load fails, so other tests still
				// get battle 77 as it was.
				Server.Set("results", "getBattleInfo", info);
			}

			game.town.battleController.ShowPlay().SetData(battle);
			// The gunner is taken before the replay runs, because a dead unit's slot no longer
			// holds its model.
			var gunner = game.town.battleController.battlePlay.defenderStages.Current()[5].GetUnit();
			// The wait here allows 30, longer than in the other replay test.
			Assert.True(EngineLoop.RunUntil(() => UiController.overlay.battleReport.gameObject.activeSelf, 30));
			Assert.True(gunner.dead);
		}

		[Fact]
		public void APanStartedWhileAnotherRunsTakesTheCameraToItsOwnTarget()
		{
			var camera = Start().town.cameraController;
			camera.PanTo(TownCameraController.STATE_BATTLE_MIDDLE);
			// Two frames let the first pan start, so the second PanTo begins while the camera is
			// still moving.
			EngineLoop.RunFrames(2);
			camera.PanTo(TownCameraController.STATE_BATTLE_END);
			Assert.True(EngineLoop.RunUntil(() => !camera.IsAnimating(), 5));
			// Compares localPosition with the target state's position within 0.01, so the camera
			// must end at the second target and not at the first.
			Assert.True(Vector3.Distance(TownCameraController.STATE_BATTLE_END.position, camera.camera.transform.localPosition) < 0.01f);
		}

		[Fact]
		public void TheBattleStartSendsTheUnitsOnTheSlotsAndTheActiveBoosters()
		{
			var game = Start();
			// The rival's units and positions are given as two dictionaries, each with a trooper2
			// entry.
			Transitions.InstantTo(new TownController.BattleStartState(new BattleTargetModel(500, Rival(),
				new System.Collections.Generic.Dictionary<string, int> { { "trooper2", 4 } }, new System.Collections.Generic.Dictionary<string, int> { { "trooper2", 2 } }, "default", "alpha")));
			var start = game.town.battleController.battleStart;
			Assert.True(EngineLoop.RunUntil(() => start.gameObject.activeInHierarchy, 10));

			// A tap on an attacker slot opens the unit page for that slot.
			Scenes.Tap(start.attackerPositions[0]);
			var page = Page<BattleStartUnitPage>();
			// The slider first allows 30 units; after 4 engineers it allows 26, and on the
			// engineer's own slot after 10 troopers it allows 30 - 10 = 20.
			Assert.Equal(30, page.sliderNum.maxValue);
			Place(page, "engineer", 4);
			Scenes.Tap(start.attackerPositions[1]);
			// A type already placed on another slot is left out of the list.
			Assert.DoesNotContain("engineer", Offered(page));
			Assert.Equal(26, page.sliderNum.maxValue);
			Place(page, "trooper", 10);
			// The slot's own unit is offered again, and its amount counts as free.
			Scenes.Tap(start.attackerPositions[0]);
			Assert.Contains("engineer", Offered(page));
			Assert.Equal(20, page.sliderNum.maxValue);
			Place(page, "engineer", 6);

			var boosters = Boosters(UiController.headUpDisplay.battleStart).buttons;
			// The first booster has charges, so a click turns it on; it is the powerOffensive sent
			// with the battle start.
			boosters[0].OnClick();
			// A booster the user has no charges of is offered for coins instead.
			boosters[1].OnClick();
			// The dialog's first button buys the booster, which sends buyBoosterItem for the
			// healthOffensive type; the booster stays off afterwards.
			UiController.overlay.dialog.btn1.onClick.Invoke();
			var bought = Sent("buyBoosterItem");
			Assert.Equal("healthOffensive", bought.fields["type"]);
			Assert.False(boosters[1].active);

			Scenes.Press(start.startButton);
			var sent = JObject.Parse(Sent("startBattle").fields["params"]);
			// The engineer amount is the 6 from the second placement, not the first 4, and each
			// type keeps the slot it was placed on.
			Assert.Equal(JObject.Parse("{engineer: 6, trooper: 10}"), sent["units"]);
			Assert.Equal(JObject.Parse("{engineer: 0, trooper: 1}"), sent["positions"]);
			Assert.Equal(new JArray("powerOffensive"), sent["boosters"]);
			Assert.Equal(1002, (int)sent["defenderUserID"]);
			Assert.True(EngineLoop.RunUntil(() => game.town.battleController.battlePlay.gameObject.activeSelf, 10));
		}

		[Fact]
		public void TheDefensePageSavesWithSetTownDefenseAndClearsDirty()
		{
			var game = Start();
			try
			{
				UiController.headUpDisplay.ShowDefense();
				var defense = game.town.battleController.battleDefense;
				// Waits for the camera pan as well, so the slot taps land on positions that are no
				// longer moving.
				Assert.True(EngineLoop.RunUntil(() => defense.gameObject.activeInHierarchy && !game.town.cameraController.IsAnimating(), 10));
				Assert.Equal("gunner", defense.positions[1].unitModel.type);
				// The save-state image is shown while nothing differs from the saved defense, and
				// hides after the first change.
				Assert.True(defense.saveStateImage.activeSelf);

				Scenes.Tap(defense.positions[0]);
				var page = Page<BattleDefenseUnitPage>();
				Assert.Equal(new[] { "trooper2", "support2", "assault2", "sniper", "response" }, Offered(page));
				// The slider allows 5, the trooper2 count that the finally block below restores.
				Assert.Equal(5, page.sliderNum.maxValue);
				Place(page, "trooper2", 3);
				Assert.False(defense.saveStateImage.activeSelf);
				Scenes.Tap(defense.positions[1]);
				Place(page, "gunner", 5);
				Boosters(UiController.headUpDisplay.battleDefence).buttons[0].OnClick();
				// The booster bar's dirty flag is set by the click and cleared once the save reply
				// arrives.
				Assert.True(Boosters(UiController.headUpDisplay.battleDefence).dirty);

				defense.saveButton.onClick.Invoke();
				var sent = JObject.Parse(Sent("setTownDefense").fields["params"]);
				Assert.Equal(JObject.Parse("{trooper2: 3, gunner: 5}"), sent["units"]);
				Assert.Equal(new JArray("powerDefensive"), sent["boosters"]);
				// Waits for the reply, after which the page shows the saved state again.
				Assert.True(EngineLoop.RunUntil(() => defense.saveStateImage.activeSelf, 10));
				Assert.False(Boosters(UiController.headUpDisplay.battleDefence).dirty);
			}
			finally
			{
				// Puts back the unit counts and the empty booster list this test changed, so other
				// tests start from the same town.
				EditTown(town =>
				{
					town["units"]["trooper2"] = 5;
					town["units"]["gunner"] = 3;
					town["defenseBoosters"] = new System.Text.Json.Nodes.JsonArray();
				});
			}
		}

		[Fact]
		public void TappingWaresIconsSendsTheTransfers()
		{
			var game = Start();
			var icon = Building(game, "factory").waresIcon;
			// The search includes inactive objects, because the wares animation stays hidden until
			// wares are collected.
			var flyer = game.transform.root.GetComponentInChildren<TransferWaresAni>(true);
			Assert.True(icon.gameObject.activeSelf);
			Scenes.Tap(icon);
			// Sent waits for the request, so the flyer check below runs after the tap was
			// processed.
			Assert.Equal("factory", Sent("transferWares").fields["type"]);
			// The amount collected flies to the resource bar.
			Assert.True(EngineLoop.RunUntil(() => flyer.gameObject.activeSelf, 5));

			// The first flight has to end first, so the flyer becoming active again below shows
			// the second collection.
			Assert.True(EngineLoop.RunUntil(() => !flyer.gameObject.activeSelf, 5));
			Scenes.Tap(game.town.townDecorations[0].waresIcon);
			// The first decoration's icon sends the value "2" as its decorationPosition.
			Assert.Equal("2", Sent("transferDecorationWares").fields["decorationPosition"]);
			Assert.True(EngineLoop.RunUntil(() => flyer.gameObject.activeSelf, 5));
		}

		[Fact]
		public void TheTownShowsBuildingLevelsAndTheUpgradeCountdown()
		{
			// The town is edited before Start, so the very first load of the scene carries level 0
			// and the running upgrade.
			EditTown(town =>
			{
				town["buildings"]["factory"]["level"] = 0;
				// The upgrade for main runs from 2 s ago to 2 s from now, written in the
				// round-trip "o" format, so the countdown ends during the test.
				town["next"] = System.Text.Json.Nodes.JsonNode.Parse("{\"5\": {\"nextID\": 5, \"clazz\": \"building\", \"type\": \"main\", \"num\": 1, \"total\": 1, \"completed\": 0, \"dtStart\": \""
					+ DateTime.UtcNow.AddSeconds(-2).ToString("o") + "\", \"dtEnd\": \"" + DateTime.UtcNow.AddSeconds(2).ToString("o") + "\"}}");
			});
			try
			{
				var game = Start();
				Assert.False(Building(game, "factory").built.activeSelf);
				Assert.True(Building(game, "factory").ruin.activeSelf);
				Assert.True(Building(game, "main").upgradingIcon.gameObject.activeSelf);
				// Waits until the info text shows a percentage, then, with a limit of 5, until the
				// upgrade icon hides after the end time.
				Assert.True(EngineLoop.RunUntil(() => Building(game, "main").infoText.text.EndsWith("%"), 5));
				Assert.True(EngineLoop.RunUntil(() => !Building(game, "main").upgradingIcon.gameObject.activeSelf, 5));
			}
			finally
			{
				// Level 1 and an empty next list give back the town that the other tests load.
				EditTown(town =>
				{
					town["buildings"]["factory"]["level"] = 1;
					town["next"] = new System.Text.Json.Nodes.JsonObject();
				});
			}
		}

		[Fact]
		public void AVisitedTownMutesTheSoundsOfTheLayerItHides()
		{
			var game = Start();
			// audioSouce is the source of the first MuteDuringVisitTown in the town.
			var sound = game.town.GetComponentInChildren<MuteDuringVisitTown>().audioSouce;
			Assert.False(sound.mute);
			// The visited town is user 1002, loaded by Rival.
			Transitions.InstantTo(new TownController.VisitState(Rival()));
			Assert.True(EngineLoop.RunUntil(() => sound.mute, 10));
			Scenes.Press(UiController.headUpDisplay.exitTown.GetComponent<Button>());
			// Leaving through the HUD's exit button unmutes the sound.
			Assert.True(EngineLoop.RunUntil(() => !sound.mute, 10));
		}

		[Fact]
		public void AStateUpdatedLowerInTheHistoryIsShownInItsPlaceAndAnUpdateDuringAPanFollowsIt()
		{
			var game = Start();
			// With the map opened, the town state sits below the map state in the history.
			game.ToggleMap();
			Assert.True(EngineLoop.RunUntil(() => game.map.gameObject.activeSelf, 5));
			var town = new TownController.DefaultState();
			// The update names the town state's type while the map is on top, so it concerns the
			// lower history entry.
			game.UpdateView(town, typeof(TownController.DefaultState));
			game.ToggleMap();
			Assert.True(EngineLoop.RunUntil(() => game._stateHistory.Peek() == town, 5));
			// The count stays 2, so the update replaced the lower entry instead of adding one.
			Assert.Equal(2, game._stateHistory.Count);

			var later = new MapController.DefaultState();
			// The update below runs while this pan-replace is still animating.
			Transitions.PanReplace(new MapController.DefaultState());
			game.UpdateView(later, typeof(MapController.DefaultState));
			// The state passed to UpdateView ends on top, not the one the pan started with.
			Assert.True(EngineLoop.RunUntil(() => game._stateHistory.Peek() == later, 5));
			Assert.Equal(2, game._stateHistory.Count);
		}

		[Fact]
		public void ASectorTapOpensTheSectorDetailsOrTheRunningBattle()
		{
			var game = Start();
			game.ToggleMap();
			// Taps wait for the map's camera to stop, so screen positions match where the sectors
			// are.
			Assert.True(EngineLoop.RunUntil(() => game.map.gameObject.activeSelf && !game.map.camera.IsAnimating(), 10));
			var camera = Camera.main;
			// Converts a component's world position to the screen point that Input.Tap and
			// ProcessTouch take.
			Func<Component, Vector2> screen = c => camera.WorldToScreenPoint(c.transform.position);
			// A tap as the player makes it: the map's camera hands it to the map.
			Input.Tap(screen(game.map.regions[0].region));
			Assert.True(EngineLoop.RunUntil(() => game.map.regions[0].sectors[0].gameObject.activeSelf && !camera.GetComponent<MapCameraController>().IsAnimating(), 10));

			// Sector 0 opens the sector details page.
			game.map.ProcessTouch(screen(game.map.regions[0].sectors[0]));
			Assert.True(Page<SectorDetailsPage>().gameObject.activeInHierarchy);

			// Sector 1 has a running battle; tapping it loads battle 77 and opens the replay.
			game.map.ProcessTouch(screen(game.map.regions[0].sectors[1]));
			Assert.Equal("77", Sent("getBattleInfo").fields["battleID"]);
			Assert.True(EngineLoop.RunUntil(() => game.town.battleController.battlePlay.gameObject.activeSelf, 10));
		}
	}
}
