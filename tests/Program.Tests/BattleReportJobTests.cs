/*
 * Drives the Game scene through battle-report, revenge, duel, sector, challenge and happening
 * taps, then checks the pages and the requests sent. Start records the request count and
 * subscribes to the log inside the StartApp callback, so exceptions thrown while the scene is
 * built count too. Change swaps a server entry for an edited deep copy and queues its undo. Push
 * queues a server event and sends a Refresh so that its reply carries the event. Dispose runs
 * every queued undo before it asserts, so the server is restored even when a test failed through a
 * logged exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using drataVio.core.actions;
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
	/// Battle report, revenge, duel, sector, challenge and happening jobs, each run from the handler a
	/// player's tap calls, against the server stand-in, to what the page shows.
	/// </summary>
	[Collection("Engine")]
	public class BattleReportJobTests : IDisposable
	{
		/// <summary>
		/// Only LogType.Exception lines are collected; plain errors are ignored here.
		/// </summary>
		readonly List<string> _exceptions = new List<string>();
		readonly List<Action> _restore = new List<Action>();
		/// <summary>
		/// Set by Start; Sent looks only at requests after it.
		/// </summary>
		int _since;

		void OnLogged(LogType type, string text)
		{
			if (type == LogType.Exception)
				_exceptions.Add(text);
		}

		/// <summary>Nothing along the job's path threw; the server's state is put back.</summary>
		public void Dispose()
		{
			Debug.logged -= OnLogged;
			// Undos were inserted at the front, so they run in reverse order, and an entry changed
			// twice ends at its first saved value.
			_restore.ForEach(a => a());
			Assert.True(_exceptions.Count == 0, string.Join("\n", _exceptions));
		}

		/// <summary>The host's Game scene, started; the log is read from then on.</summary>
		GameController Start()
		{
			// Taken before the app starts, so requests sent during startup, such as
			// markBattlesRead, are visible to Sent.
			_since = Server.Requests().Count;
			Scenes.StartApp(() =>
			{
				Debug.logged += OnLogged;
				Host.Scenes.BuildGame();
			});
			return GameController.instance;
		}

		/// <summary>A tap on the named button under the object.</summary>
		static void Tap(Component parent, string name)
		{
			// Transform.Find follows child names, and a missing child gives null, which makes the
			// GetComponent call throw.
			parent.transform.Find(name).GetComponent<Button>().onClick.Invoke();
		}

		void Run(Func<bool> done)
		{
			// Fails when done never holds within the limit, with the exceptions logged so far as
			// the message.
			Assert.True(EngineLoop.RunUntil(done, 10), string.Join("\n", _exceptions));
		}

		/// <summary>The last request of the action this test's client sent.</summary>
		ReceivedRequest Sent(string action)
		{
			ReceivedRequest request = null;
			// Waits until a matching request exists and keeps the latest one; the failure message
			// is the action name.
			Assert.True(EngineLoop.RunUntil(() => (request = Server.Requests().Skip(_since).LastOrDefault(r => r.action == action)) != null, 10), action);
			return request;
		}

		/// <summary>A model ("models") or an action's result ("results") of the server changed for this test.</summary>
		void Change(string section, string name, Action<JsonObject> change)
		{
			// Setting null returns the previous value, which must exist, since DeepClone cannot be
			// called on null. The clone leaves the saved value untouched for the undo.
			var old = Server.Set(section, name, null);
			_restore.Insert(0, () => Server.Set(section, name, old));
			var changed = old.DeepClone().AsObject();
			change(changed);
			Server.Set(section, name, changed);
		}

		/// <summary>A server event carried by the reply to the next request, which this sends.</summary>
		void Push(string json)
		{
			Server.AddEvent(json);
			bool replied = false;
			// The callback only raises the flag; Run then waits for the reply.
			new Refresh().Run(r => replied = true);
			Run(() => replied);
		}

		/// <summary>The popup of T, once the ones shown before it are tapped away.</summary>
		static T Popup<T>() where T : Component
		{
			var shown = UiController.overlay.feedback.showContainer;
			// Taps away at most ten popups, running a frame after each; if T never shows, null is
			// returned.
			for (int i = 0; i < 10 && !shown.GetComponentInChildren<T>(); i++)
			{
				UiController.overlay.feedback.Next();
				EngineLoop.Frame();
			}
			return shown.GetComponentInChildren<T>();
		}

		static T Shown<T>() where T : Component
		{
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		[Fact]
		public void HappeningRegionFollowsThePhasesAndOpensTheirPages()
		{
			var game = Start();
			game.ToggleMap();
			var region = game.map.happeningRegion;
			Run(() => region.isActiveAndEnabled);
			// Two hours ahead, the countdown reads "01h 59m", because a moment has passed by the
			// time it is drawn.
			var dtEnd = DateTime.UtcNow.AddHours(2).ToString("o");
			// Version 0 is always taken, and the next start's models replace it again.
			Push("{\"$type\":\"modelsEvent\",\"all\":{\"version\":0,\"happening\":{\"id\":1,\"type\":\"battle\",\"status\":\"warmup\",\"dtEnd\":\"" + dtEnd + "\"}}}");

			Assert.True(region.icon.activeSelf && region.countdown.gameObject.activeSelf);
			Assert.Equal("01h 59m", region.countdown.text);
			// A touch at the region's screen point must open the warmup page, whose text holds the
			// same countdown.
			game.map.ProcessTouch(Camera.main.WorldToScreenPoint(region.region.transform.position));
			Assert.Contains("01h 59m", Shown<HappeningWarmupPage>().description.text);

			Push("{\"$type\":\"modelsEvent\",\"all\":{\"version\":0,\"happening\":{\"id\":1,\"type\":\"battle\",\"status\":\"active\",\"dtEnd\":\"" + dtEnd + "\"}}}");
			// In the active phase the same touch must open the ranking, loaded with a getRanking
			// request of type happening.
			game.map.ProcessTouch(Camera.main.WorldToScreenPoint(region.region.transform.position));
			var ranking = Shown<HappeningRankingPage>();
			Run(() => ranking.rankingScroller.gameObject.activeSelf);
			Assert.Equal("happening", Sent("getRanking").fields["type"]);
			Assert.Contains("Rival", ranking.GetComponentsInChildren<RankingEntry>().Select(e => e._textTop.text));

			Push("{\"$type\":\"modelsEvent\",\"all\":{\"version\":0,\"happening\":{\"id\":1,\"type\":\"battle\",\"status\":\"cooldown\",\"dtEnd\":\"" + dtEnd + "\"}}}");
			// In cooldown the icon stays and the countdown hides.
			Assert.True(region.icon.activeSelf);
			Assert.False(region.countdown.gameObject.activeSelf);
		}

		[Fact]
		public void UnreadBattlesArePromptedAndMarkedReadAndTheListOpensTheReportOrTheRunningBattle()
		{
			// With two unread battles, startup must send markBattlesRead and show the unread
			// notice.
			Change("models", "user", user => user["numUnreadBattles"] = 2);
			var game = Start();
			Sent("markBattlesRead");
			Assert.Contains(Models.i18n.Get("feedback.battleReports.unread"), UiController.overlay.feedback.showContainer.GetComponentsInChildren<Text>().Select(t => t.text));

			Tap(UiController.headUpDisplay.main.transform, "BattleReports");
			var page = Shown<BattleReportsPage>();
			Run(() => page.reportScroller.gameObject.activeSelf);
			Assert.False(page.loadingHint.activeSelf);
			var rows = page.reportScroller.GetComponentsInChildren<BattleEntry>();
			// Rows follow the order of the server's battle list, Rival then Raider.
			Assert.Equal(new[] { "Rival", "Raider" }, rows.Select(r => r.opponentName.text));
			var row = rows[0];
			Assert.Equal(Models.i18n.Get("win"), row.stateButtonText.text);

			// The first row's state button must open that battle's report, with battleID 77 sent.
			row.stateButtonImage.GetComponent<Button>().onClick.Invoke();
			Assert.Equal("77", Sent("getBattleInfo").fields["battleID"]);
			var report = UiController.overlay.battleReport;
			Run(() => report.gameObject.activeInHierarchy);
			Assert.Equal(77, report.battleID);
			Assert.Equal("Rival", report.defenderName.text);

			// A result with winner none must make the same button open the running battle instead
			// of a report.
			Change("results", "getBattleInfo", r => r["winner"] = "none");
			row.stateButtonImage.GetComponent<Button>().onClick.Invoke();
			Run(() => game.town.battleController.battlePlay.gameObject.activeSelf);

			// Loaded again without battles, the list keeps no row of the earlier load.
			Change("results", "getBattles", r => r["battles"] = new JsonArray());
			// Switching to the revenge tab and back makes the battle list load again.
			Tap(page.transform.parent, "Tab Revenges");
			Tap(page.transform.parent, "Tab Battles");
			Run(() => page.reportScroller.gameObject.activeSelf);
			Assert.Empty(page.reportScroller.GetComponentsInChildren<BattleEntry>());
		}

		[Fact]
		public void ARevengeRowCountsDownAndOpensTheOpponentWhoseDetailsStartTheBattle()
		{
			// The first revenge ends 30 seconds from now, so its time starts with "00m " and must
			// change while the test waits.
			Change("results", "getPossibleRevenges", r => r["battles"][0]["dtRevengeEnd"] = DateTime.UtcNow.AddSeconds(30).ToString("o"));
			var game = Start();
			Window.Show("battleReports");
			Shown<BattleReportPages>().tabs[1].button.GetComponent<Button>().onClick.Invoke();
			var page = Shown<RevengesPage>();
			Run(() => page.revengeScroller.gameObject.activeSelf);
			Assert.False(page.noDataHint.activeSelf);
			var row = page.revengeScroller.GetComponentsInChildren<RevengeEntry>().First();
			Assert.Equal("Rival", row.opponentName.text);
			var time = row.timeText.text;
			Assert.StartsWith("00m ", time);
			Run(() => row.timeText.text != time);

			Tap(row, "Revenge");
			// The revenge button must send battleID 78, and the details must show the opponent and
			// 4 units.
			Assert.Equal("78", Sent("getRevengeOpponent").fields["battleID"]);
			Run(() => Shown<RevengeDetailsPage>());
			var details = Shown<RevengeDetailsPage>();
			Assert.Equal("Rival", details.txtOpponentName.text);
			Assert.Equal("4", details.txtUnitNum.text);

			details.btnStartBattle.onClick.Invoke();
			var start = game.town.battleController.battleStart;
			Run(() => start.gameObject.activeInHierarchy);
			// Starting the battle must place the opponent's 4 units at defender position 2.
			Assert.Equal(4, start.defenderPositions[2].unitModel.amount);
		}

		[Fact]
		public void TheDuelOpensItsOpponentChangesItWithATokenOrCoinsAndStartsTheBattle()
		{
			// The client starts with one change token.
			Change("models", "user", user => user["changeOpponentToken"] = 1);
			var game = Start();
			game.pvpButton.onClick.Invoke();
			Sent("getDuelOpponent");
			Run(() => Shown<PvPDetailsPage>());
			var page = Shown<PvPDetailsPage>();
			Assert.Equal("Rival", page._txtOpponentName.text);
			Assert.Equal("4", page._txtUnitNum.text);
			Assert.Equal("80", page.money.value.text);

			// The server's token drops to 0 after the page opened. The first change still uses a
			// token, then the shown price must go from 80 to 60, and after a coin change to 40.
			var user = Server.Model("user");
			user["changeOpponentToken"] = 0;
			Server.Set("models", "user", user);
			page.OnChangeOpponent();
			UiController.overlay.dialog.btn1.onClick.Invoke();
			Sent("changeDuelOpponentWithToken");
			Run(() => page.money.value.text == "60");
			page.OnChangeOpponent();
			UiController.overlay.dialog.btn1.onClick.Invoke();
			Sent("changeDuelOpponent");
			Run(() => page.money.value.text == "40");

			page._btnStartBattle.onClick.Invoke();
			var start = game.town.battleController.battleStart;
			Run(() => start.gameObject.activeInHierarchy);
			Assert.Equal("sniper", start.defenderPositions[0].unitModel.type);
		}

		[Fact]
		public void SectorDetailsChangeTheOpponentForCoinsAndStartTheBattleAfterWhichTheClearedMapShowsItsLiberation()
		{
			Change("models", "map", map =>
			{
				// Sector 0 gets 15 units of trooper2 at position 0.
				map["sectors"][0]["units"] = JsonNode.Parse("{\"trooper2\": 15}");
				map["sectors"][0]["positions"] = JsonNode.Parse("{\"trooper2\": 0}");
			});
			var game = Start();
			game.map.ShowSectorDetails(0);
			var page = Shown<SectorDetailsPage>();
			Assert.Equal("15", page._txtUnitNum.text);
			Assert.True(page._btnChangeOpponent.interactable);

			// The server's map now holds 16 units, so the reply to changeOpponent must show 16.
			var changed = Server.Model("map");
			changed["sectors"][0]["units"]["trooper2"] = 16;
			Server.Set("models", "map", changed);
			page._btnChangeOpponent.onClick.Invoke();
			UiController.overlay.dialog.btn1.onClick.Invoke();
			Assert.Equal("0", Sent("changeOpponent").fields["sectorID"]);
			Run(() => page._txtUnitNum.text == "16");

			page._btnStartBattle.onClick.Invoke();
			var start = game.npc.battleController.battleStart;
			Run(() => start.gameObject.activeInHierarchy);
			Assert.Equal(16, start.defenderPositions[0].unitModel.amount);

			// Cleared during the battle, the map's liberation shows once the battle view is left and
			// the popup shown meanwhile is tapped away.
			Push("{\"$type\":\"clearMapEvent\",\"townMapStats\":{\"iteration\":1,\"killed\":40,\"lost\":7,\"ops\":12,\"duration\":3600,\"rankPoints\":30,\"rewards\":{\"coins\":5}}}");
			var liberation = UiController.overlay.sectorLiberation;
			Assert.False(liberation.gameObject.activeInHierarchy);
			game.ViewBackInstant();
			UiController.overlay.feedback.Next();
			Run(() => liberation.gameObject.activeInHierarchy);
			Assert.Equal("sectorLiberation", UiController.overlay.fullscreenWindow.activeTag);
			Assert.Equal(Models.i18n.Get("liberation.killed", "killed", "40"), liberation._txtKilled.text);
			// Only shown rewards are read: 30 rank points, then 5 coins.
			Assert.Equal(new[] { "30", "5" }, liberation.rewards.Where(r => r.gameObject.activeSelf).Select(r => r.amount.text));
		}

		[Fact]
		public void TheChallengeRegionOpensTheChallengeWithItsRankingWhoseStartEntersTheBattleAndARankUpShowsItsPopup()
		{
			var game = Start();
			game.map.challengeRegion.HandleClick();
			var challenge = Shown<Challenge>();
			Assert.Equal("challenge", UiController.overlay.fullscreenWindow.activeTag);
			Sent("getRankingChallenge");
			Run(() => challenge.rankingContainer.activeSelf);
			// Only the first place of the top three is filled, and the second must stay hidden.
			Assert.Equal("Rival", challenge.rankingTopThree[0].textTop.text);
			Assert.False(challenge.rankingTopThree[1].gameObject.activeSelf);
			Assert.Equal("5", challenge.units[0].unitNumText.text);

			Tap(challenge, "Start");
			var start = game.challenge.battleController.battleStart;
			Run(() => start.gameObject.activeInHierarchy);
			// Defender positions from index 4 on must hold trooper2 and then gunner.
			Assert.Equal(new[] { "trooper2", "gunner" }, start.defenderPositions.Skip(4).Select(p => p.unitModel.type));

			Push("{\"$type\":\"challengeRankUpEvent\",\"newRank\":3}");
			game.ViewBackInstant();
			// Popup taps away the popups ahead of the rank-up one, which must show rank 3.
			Assert.Equal("3", Popup<ChallengeRankUpFeedback>().rankText.text);
		}
	}
}
