/*
 * Shows the ranking of the current happening: three reward slots, the user's own row, and a
 * scrollable list that can switch between the top of the table and the range around the user. Each
 * enable, or each change of range, fetches the ranking. When it arrives, SetData fills the rows
 * and SetTimer starts a per-second countdown in the description until the happening ends. The
 * timer is dropped when the page is disabled.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;

namespace prefabs {
	public class HappeningRankingPage : Page {

		public RankingEntry myRank;
		public HofLeader[] leaders;

		public Text description;

		public GameObject currentRanking;
		public GameObject noData;
		public RankingEntry myRankToggle;
		public GameObject highlighter;
		public GameObject _scrollArea;
		public RankingScroller rankingScroller;
		public GameObject loadingHint;

		bool _myRange = false;
		TimerController.Timer _timer;

		public override string GetTitle() {
			return Models.i18n.Get("happening.titlePrefix")
					+ Models.i18n.Get(string.Format("happening.{0}.title", Models.all.happening.type) )
					+ Models.i18n.Get("happening.titleSuffix");
		}

		/// <summary>
		/// Indexes 0 to 2 directly, so the leaders array must hold at least three entries.
		/// </summary>
		void Awake() {
			leaders[0].SetReward(Models.con.game.happeningCoinsFirst);
			leaders[1].SetReward(Models.con.game.happeningCoinsSecond);
			leaders[2].SetReward(Models.con.game.happeningCoinsThird);
		}

		void OnEnable() {
			Refresh();
		}

		void OnDisable() {
			ClearTimer();
		}

		void ClearTimer() {
			if (_timer != null) {
				TimerController.DeregisterTimer(_timer);
				_timer = null;
			}
		}

		/// <summary>
		/// Clears any previous timer first so repeated fetches do not stack countdowns. SetTimer is
		/// also passed as the timer's completion callback, so it runs again at dtEnd. If the
		/// happening is no longer active by then, it shows the plain description and registers no
		/// new timer.
		/// </summary>
		void SetTimer() {
			ClearTimer();
			var descriptionText = Models.i18n.Get("happening."+ Models.all.happening.type + ".description");
			SetDescription(descriptionText, (Models.all.happening.dtEnd - App.ServerNow).TotalSeconds );
			if (Models.all.happening.IsActive()) {
				_timer = TimerController.RegisterTimer(Models.all.happening.dtEnd, (remainingSeconds) => {
															SetDescription(descriptionText, remainingSeconds);
														}, 1, SetTimer);
			}
		}

		void SetDescription(string descriptionText, double remaining) {
			if (Models.all.happening.IsActive()) {
				var time = Utilities.FormatTime(remaining).Color("#00AA3D");
				var startingIn = Models.i18n.Get("happening.activeTime", "time", time).Bold();
				description.text = descriptionText + "\n" + startingIn;
			}
			else {
				description.text = descriptionText;
			}
		}

		void Refresh() {
			rankingScroller.SetActive(false);
			loadingHint.SetActive(true);
			highlighter.SetActive ( _myRange );

			new GetRanking(GetRanking.RankingType.HAPPENING, _myRange, 0).Run( (result) => {
					SetData(result);
					SetTimer();
					rankingScroller.SetActive(true);
					loadingHint.SetActive (false);
				});
		}

		void SetData(GetRanking.Result result) {
			result.player.Accept(myRank);

			SetLeaders(result);
			result.player.Accept(myRankToggle);
			highlighter.SetActive(_myRange);
			SetRankingData(result);
		}

        void SetLeaders(GetRanking.Result result) {
			noData.SetActive(result.leaders.Count == 0);
			var i = 0;
			// Fills the first min(results, slots) slots and hides the rest. For example, two
			// leaders and three slots fill slots 0 and 1 and hide slot 2.
			for (int n = Math.Min(result.leaders.Count, leaders.Length); i < n; i++) {
				result.leaders[i].Accept(leaders[i]);
				leaders[i].SetActive(true);
			}
			for (; i<leaders.Length; i++) {
				leaders[i].SetActive(false);
			}
		}

		public void ShowCurrentRanking() {
			currentRanking.SetActive(true);
		}

		/// <summary>
		/// Refetches only when the range actually changes. The current-ranking panel is shown
		/// whenever the user's range is on, even if nothing changed.
		/// </summary>
		public void ShowMyRange(bool myRange=true) {
			if (_myRange != myRange) {
				_myRange = myRange;
				Refresh();
			}

			if (_myRange) {
				currentRanking.SetActive(true);
			}
		}

		public void ToggleMyRange() {
			ShowMyRange(!_myRange);
		}

		void SetRankingData(GetRanking.Result result) {

			_scrollArea.SetActive(result.ranking.Count > 0);

			rankingScroller.SetData(result.ranking);
			if (result.ranking.Count > 0) {
				_scrollArea.SetActive(true);
				rankingScroller.ToFirst();
			}
			else {
				_scrollArea.SetActive(false);
			}
		}
	}
}
