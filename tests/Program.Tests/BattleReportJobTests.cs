using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using drataVio.core.actions;
using drataVio.map;
using drataVio.models;
using GameServer;
using prefabs;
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
		readonly List<string> _exceptions = new List<string>();
		readonly List<Action> _restore = new List<Action>();
		GameScene _scene;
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
			_restore.ForEach(a => a());
			Assert.True(_exceptions.Count == 0, string.Join("\n", _exceptions));
		}

		/// <summary>
		/// The Game scene with the windows these jobs open as the scene holds them: pages tagged under
		/// the window's content, fullscreen windows tagged under the overlay's controller, the shown
		/// feedback's container; their links below the scene's depth get objects too.
		/// </summary>
		GameScene Start()
		{
			_since = Server.Requests().Count;
			Scenes.StartApp(() =>
			{
				Debug.logged += OnLogged;
				_scene = new GameScene();
				var content = _scene.root.GetComponentInChildren<Window>(true).content;
				var reports = Page<PageCollection>(content, "battleReports");
				var battles = Page<BattleReportsPage>(reports.gameObject, "battleReports.battles");
				battles.reportScroller = Scroller<BattleReportScroller, BattleEntry>(battles.gameObject, row => row._page = battles);
				var revenges = Page<RevengesPage>(reports.gameObject, "battleReports.revenges");
				revenges.revengeScroller = Scroller<RevengeScroller, RevengeEntry>(revenges.gameObject);
				Page<RevengeDetailsPage>(content, "revengeDetails").unitPrefab = UnitImage();
				Page<PvPDetailsPage>(content, "pvpDetails")._unitPrefab = UnitImage();
				reports.tabs = new[] { battles, (TabPage)revenges }.Select(p => new PageCollection.Tab { page = p, button = GameScene.Add<TabButton>(reports.gameObject, "Tab", true, "Untagged", t => t.gameObject.AddComponent<Button>()) }).ToArray();
				Page<HappeningWarmupPage>(content, "happeningWarmup");
				var ranking = Page<HappeningRankingPage>(content, "happeningRanking");
				ranking.leaders = Enumerable.Range(0, 3).Select(i => GameScene.Add<HofLeader>(ranking.gameObject, "Leader")).ToArray();
				ranking.rankingScroller = Scroller<RankingScroller, RankingEntry>(ranking._scrollArea);
				foreach (var root in new[] { content, _scene.report.transform.parent.gameObject, _scene.map.gameObject })
					foreach (var component in root.GetComponentsInChildren<Component>(true))
						Link(component);
				_scene.map.happeningRegion.gameObject.SetActive(true);
				_scene.Build();
				UiController.overlay.feedback.showContainer.SetActive(true);
			});
			return _scene;
		}

		GameObject UnitImage()
		{
			return GameScene.Add<Image>(_scene.prefabs, "UnitImage").gameObject.AddComponent<UnitImage>().gameObject;
		}

		static T Page<T>(GameObject parent, string tag) where T : Component
		{
			return GameScene.Add<T>(parent, tag, false, tag);
		}

		/// <summary>A scroll view whose content is the scroller, with rows copied from one of TRow.</summary>
		static TScroller Scroller<TScroller, TRow>(GameObject parent, Action<TRow> row = null) where TScroller : Component where TRow : Component
		{
			var scroller = GameScene.Add<TScroller>(GameScene.Add<ScrollRect>(parent, "Scroll View").gameObject, "Content");
			scroller.GetComponent<InfiniteScroll>().itemBase = (RectTransform)GameScene.Add(scroller.gameObject, "Row", true, "Untagged", row).transform;
			return scroller;
		}

		/// <summary>Unset links get objects as GameScene gives them, unset sprite lists a few blank sprites.</summary>
		static void Link(Component component)
		{
			GameScene.Fill(component);
			foreach (var field in component.GetType().GetFields().Where(f => f.FieldType == typeof(Sprite[]) && f.GetValue(component) == null))
				field.SetValue(component, Enumerable.Range(0, 12).Select(i => new Sprite()).ToArray());
		}

		void Run(Func<bool> done)
		{
			Assert.True(EngineLoop.RunUntil(done, 10), string.Join("\n", _exceptions));
		}

		/// <summary>The last request of the action this test's client sent.</summary>
		ReceivedRequest Sent(string action)
		{
			ReceivedRequest request = null;
			Assert.True(EngineLoop.RunUntil(() => (request = Server.Requests().Skip(_since).LastOrDefault(r => r.action == action)) != null, 10), action);
			return request;
		}

		/// <summary>An action's result changed for this test.</summary>
		void SetResult(string action, Action<JsonObject> change)
		{
			var result = Server.Set("results", action, null);
			_restore.Insert(0, () => Server.Set("results", action, result));
			var changed = result.DeepClone().AsObject();
			change(changed);
			Server.Set("results", action, changed);
		}

		/// <summary>A server event carried by the reply to the next request, which this sends.</summary>
		void Push(string json)
		{
			Server.AddEvent(json);
			bool replied = false;
			new Refresh().Run(r => replied = true);
			Run(() => replied);
		}

		static T Shown<T>() where T : Component
		{
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		[Fact]
		public void HappeningRegionFollowsThePhasesAndOpensTheirPages()
		{
			var scene = Start();
			scene.game.ToggleMap();
			var region = scene.map.happeningRegion;
			Run(() => region.isActiveAndEnabled);
			var dtEnd = DateTime.UtcNow.AddHours(2).ToString("o");
			// Version 0 is always taken, and the next start's models replace it again.
			Push("{\"$type\":\"modelsEvent\",\"all\":{\"version\":0,\"happening\":{\"id\":1,\"type\":\"battle\",\"status\":\"warmup\",\"dtEnd\":\"" + dtEnd + "\"}}}");

			Assert.True(region.icon.activeSelf && region.countdown.gameObject.activeSelf);
			Assert.Equal("01h 59m", region.countdown.text);
			region.HandleClick();
			Assert.Contains("01h 59m", Shown<HappeningWarmupPage>().description.text);

			Push("{\"$type\":\"modelsEvent\",\"all\":{\"version\":0,\"happening\":{\"id\":1,\"type\":\"battle\",\"status\":\"active\",\"dtEnd\":\"" + dtEnd + "\"}}}");
			region.HandleClick();
			var ranking = Shown<HappeningRankingPage>();
			Run(() => ranking.rankingScroller.gameObject.activeSelf);
			Assert.Equal("happening", Sent("getRanking").fields["type"]);
			Assert.Contains("Rival", ranking.GetComponentsInChildren<RankingEntry>().Select(e => e._textTop.text));

			Push("{\"$type\":\"modelsEvent\",\"all\":{\"version\":0,\"happening\":{\"id\":1,\"type\":\"battle\",\"status\":\"cooldown\",\"dtEnd\":\"" + dtEnd + "\"}}}");
			Assert.True(region.icon.activeSelf);
			Assert.False(region.countdown.gameObject.activeSelf);
		}
		[Fact]
		public void UnreadBattlesArePromptedAndMarkedReadAndTheListOpensTheReportOrTheRunningBattle()
		{
			Server.Edit("user", user => user["numUnreadBattles"] = 2);
			_restore.Add(() => Server.Edit("user", user => user["numUnreadBattles"] = 0));
			var scene = Start();
			Sent("markBattlesRead");
			Assert.Contains(Models.i18n.Get("feedback.battleReports.unread"), UiController.overlay.feedback.showContainer.GetComponentsInChildren<Text>().Select(t => t.text));

			Window.Show("battleReports");
			var page = Shown<BattleReportsPage>();
			Run(() => page.reportScroller.gameObject.activeSelf);
			Assert.False(page.loadingHint.activeSelf);
			var row = page.reportScroller.GetComponentsInChildren<BattleEntry>().First();
			Assert.Equal("Rival", row.opponentName.text);
			Assert.Equal(Models.i18n.Get("win"), row.stateButtonText.text);

			row.OnButtonClicked();
			Assert.Equal("77", Sent("getBattleInfo").fields["battleID"]);
			Run(() => scene.report.gameObject.activeInHierarchy);
			Assert.Equal(77, scene.report.battleID);
			Assert.Equal("Rival", scene.report.defenderName.text);

			SetResult("getBattleInfo", r => r["winner"] = "none");
			row.OnButtonClicked();
			Run(() => scene.battle.battlePlay.gameObject.activeSelf);
		}
		[Fact]
		public void ARevengeRowCountsDownAndOpensTheOpponentWhoseDetailsStartTheBattle()
		{
			SetResult("getPossibleRevenges", r => r["battles"][0]["dtRevengeEnd"] = DateTime.UtcNow.AddSeconds(30).ToString("o"));
			var scene = Start();
			Window.Show("battleReports.revenges");
			var page = Shown<RevengesPage>();
			Run(() => page.revengeScroller.gameObject.activeSelf);
			Assert.False(page.noDataHint.activeSelf);
			var row = page.revengeScroller.GetComponentsInChildren<RevengeEntry>().First();
			Assert.Equal("Rival", row.opponentName.text);
			var time = row.timeText.text;
			Assert.StartsWith("00m ", time);
			Run(() => row.timeText.text != time);

			row.OnButtonClicked();
			Assert.Equal("78", Sent("getRevengeOpponent").fields["battleID"]);
			Run(() => Shown<RevengeDetailsPage>());
			var details = Shown<RevengeDetailsPage>();
			Assert.Equal("Rival", details.txtOpponentName.text);
			Assert.Equal("4", details.txtUnitNum.text);

			details.btnStartBattle.onClick.Invoke();
			Run(() => scene.battle.battleStart.gameObject.activeInHierarchy);
			Assert.Equal(4, scene.battle.battleStart.defenderPositions[2].unitModel.amount);
		}
		[Fact]
		public void TheDuelOpensItsOpponentChangesItWithATokenOrCoinsAndStartsTheBattle()
		{
			Server.Edit("user", user => user["changeOpponentToken"] = 1);
			_restore.Add(() => Server.Edit("user", user => user["changeOpponentToken"] = 0));
			var scene = Start();
			scene.game.ShowPvPDetails();
			Sent("getDuelOpponent");
			Run(() => Shown<PvPDetailsPage>());
			var page = Shown<PvPDetailsPage>();
			Assert.Equal("Rival", page._txtOpponentName.text);
			Assert.Equal("4", page._txtUnitNum.text);
			Assert.Equal("80", page.money.value.text);

			Server.Edit("user", user => user["changeOpponentToken"] = 0);
			page.OnChangeOpponent();
			UiController.overlay.dialog.btn1.onClick.Invoke();
			Sent("changeDuelOpponentWithToken");
			Run(() => page.money.value.text == "60");
			page.OnChangeOpponent();
			UiController.overlay.dialog.btn1.onClick.Invoke();
			Sent("changeDuelOpponent");
			Run(() => page.money.value.text == "40");

			page._btnStartBattle.onClick.Invoke();
			Run(() => scene.battle.battleStart.gameObject.activeInHierarchy);
			Assert.Equal("sniper", scene.battle.battleStart.defenderPositions[0].unitModel.type);
		}
	}
}
