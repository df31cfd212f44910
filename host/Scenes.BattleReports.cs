// The Game scene's battle report pages: the battle and revenge lists, a revenge's and a duel's details, the
// happening's pages, the challenge window, and the handlers of the result windows the core holds.
using System.Linq;
using prefabs;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
	public static partial class Scenes {
		static partial void BattleReportPages() {
			var unitImage = window.content.GetComponentInChildren<SectorDetailsPage>(true)._unitPrefab;
			ReportLists();
			var revenge = Page<RevengeDetailsPage>("revengeDetails", p => p.unitPrefab = unitImage);
			Click(Add<Button>(revenge.gameObject, "ReturnToList"), revenge.ReturnToList);
			Page<PvPDetailsPage>("pvpDetails", p => p._unitPrefab = unitImage);
			Click(game.pvpButton, game.ShowPvPDetails);
			Page<HappeningWarmupPage>("happeningWarmup");
			HappeningRanking();
			ChallengeWindow();
			ResultWindows();
			var content = window.GetComponentInParent<ContentController>();
			Click(Add<Button>(hud.main, "BattleReports"), () => content.ShowWindow("battleReports"));
		}

		// ---- The battle reports: a tab of battles, a tab of revenges, each a list of rows.

		static void ReportLists() {
			var reports = Page<BattleReportPages>("battleReports");
			var battles = Add<BattleReportsPage>(reports.gameObject, "Battles", "battleReports.battles", false, p => {
				p.stateSprites = Sprites(12);
				p.reportScroller = Scroller<BattleReportScroller, BattleEntry>(p.gameObject);
			});
			var battle = Row<BattleEntry>(battles.reportScroller);
			battle._page = battles;
			Click(ButtonOn(battle.stateButtonImage), battle.OnButtonClicked);
			Click(ButtonOn(battle), BattleClicked(battles, battle));
			var revenges = Add<RevengesPage>(reports.gameObject, "Revenges", "battleReports.revenges", false, p => {
				p.brp = battles;
				p.scrollArea = Child(p.gameObject, "Scroll Area");
				p.revengeScroller = Scroller<RevengeScroller, RevengeEntry>(p.scrollArea);
			});
			var revenge = Row<RevengeEntry>(revenges.revengeScroller);
			Click(Add<Button>(revenge.gameObject, "Revenge"), revenge.OnButtonClicked);
			reports.tabs = new TabPage[] { battles, revenges }.Select(page => new PageCollection.Tab {
				page = page,
				button = Add<TabButton>(reports.gameObject, "Tab " + page.name, "Untagged", true, t => ButtonOn(t))
			}).ToArray();
		}

		/// <summary>A tap on a battle's row replays it; the row passed is the copy tapped.</summary>
		static UnityEngine.Events.UnityAction BattleClicked(BattleReportsPage page, BattleEntry row) {
			return () => page.OnBattleClicked(row);
		}

		// ---- The happening's ranking: the leaders, the player's rank, the list around it.

		static void HappeningRanking() {
			var ranking = Page<HappeningRankingPage>("happeningRanking", p => {
				p.leaders = Enumerable.Range(0, 3).Select(i => Add<HofLeader>(p.gameObject, "Leader " + i)).ToArray();
				p.myRank = OwnRank(p.gameObject, "MyRank");
				p.myRankToggle = OwnRank(p.gameObject, "MyRankToggle");
				p._scrollArea = Child(p.gameObject, "Scroll Area");
				p.rankingScroller = Rankings(p._scrollArea);
			});
			Click(ButtonOn(ranking.myRankToggle), ranking.ToggleMyRange);
			Click(Add<Button>(ranking.gameObject, "CurrentRanking"), ranking.ShowCurrentRanking);
		}

		// ---- The challenge: its rankings, a unit count a slot of a level's units, the level slider, start and close.

		static void ChallengeWindow() {
			var challenge = Fullscreen<Challenge>("challenge", c => {
				c.rankingTopThree = ChallengeRows(c.gameObject, "Top", 3);
				c.rankingMyRange = ChallengeRows(c.gameObject, "Range", 3);
				c.units = Enumerable.Range(0, drataVio.models.Models.con.challengeUnits?[0].Length ?? 0).Select(i => Add<ChallengeUnit>(c.gameObject, "Unit " + i)).ToArray();
			});
			Changed(challenge.levelSlider, challenge.OnSliderChanged);
			Click(Add<Button>(challenge.gameObject, "Start"), challenge.OnStartClicked);
			Click(Add<Button>(challenge.gameObject, "Close"), challenge.OnCloseClicked);
		}

		static RankingChallengeEntry[] ChallengeRows(GameObject parent, string name, int count) {
			return Enumerable.Range(0, count).Select(i => Add<RankingChallengeEntry>(parent, name + " " + i, "Untagged", true, r => r.positionSprites = Sprites(4))).ToArray();
		}

		// ---- The result windows of the core: a reward a liberation reward type, the report's close.

		static void ResultWindows() {
			var liberation = overlay.sectorLiberation;
			liberation.rewards = new[] { "rankPoints", "coins", "money", "uranium", "gold", "oil", "cobalt" }
				.Select(type => Add<LiberationRewardItem>(liberation.gameObject, type, "Untagged", true, r => r.type = type)).ToArray();
			Click(Add<Button>(overlay.battleReport.gameObject, "Close"), overlay.battleReport.OnCloseClicked);
		}

		static Sprite[] Sprites(int count) {
			return Enumerable.Range(0, count).Select(i => Sprite(i.ToString())).ToArray();
		}
	}
}
