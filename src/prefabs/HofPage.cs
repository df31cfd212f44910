/*
 * Hall of fame tab for single users or groups, chosen by rankingType. Each enable, month pick or
 * range change calls Refresh, which hides the list, requests the ranking for the type, range and
 * month, and on reply fills the month list, the player's rows, the leader slots and the scroller,
 * then starts a countdown to the next server month. The page owns that timer and clears it when
 * replacing it or on disable.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using drataVio.models.profiles;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;

using Timer = drataVio.core.TimerController.Timer;

namespace prefabs
{
	public class HofPage : TabPage
	{
		public string rankingType;
		public ListBox _ddlMonth;
		public RankingEntry myRank;
		public HofLeader[] leaders;
		public Text remaining;
		public GameObject currentRanking;
		public GameObject noData;
		public RankingEntry myRankToggle;
		public GameObject highlighter;
		public GameObject _scrollArea;
		public RankingScroller rankingScroller;
		public GameObject loadingHint;

		GetRanking.RankingType _type;
		bool _myRange = false;

		Timer _timer;

		public override string GetTitle()
		{
			return Models.i18n.Get("ranking." + this.rankingType);
		}

		void Awake()
		{
			// Any value other than "hof" selects the group hall of fame.
			_type = rankingType == "hof" ? GetRanking.RankingType.HOF : GetRanking.RankingType.GROUP_HOF;

			// Indexes 0 to 2 are read unconditionally, so leaders needs at least three slots.
			leaders[0].SetReward(rankingType == "hof" ? Models.con.game.hofUsersCoinsFirst : Models.con.game.hofGroupsCoinsFirst);
			leaders[1].SetReward(rankingType == "hof" ? Models.con.game.hofUsersCoinsSecond : Models.con.game.hofGroupsCoinsSecond);
			leaders[2].SetReward(rankingType == "hof" ? Models.con.game.hofUsersCoinsThird : Models.con.game.hofGroupsCoinsThird);

			_ddlMonth.onValueChanged += OnMonthSelected;
		}

		void OnEnable()
		{
			Refresh();
		}

		void OnDisable()
		{
			ClearTimer();
		}

		void ClearTimer()
		{
			if (_timer != null)
			{
				TimerController.DeregisterTimer(_timer);
				_timer = null;
			}
		}

		public void OnMonthSelected(ListBox aListBox){
			Refresh();
		}

		void SetTimer()
		{
			ClearTimer();

			DateTime now = App.ServerNow;
			// Takes the first day of the current server month and adds one month, so the last
			// month of a year rolls into the first month of the next.
			DateTime nextMonth = new DateTime(now.Year, now.Month, 1).AddMonths(1);

			string serverMonthFormatted = now.ToString ("MMMM").ToUpper().Bold().Color("#00AA3DFF");

			SetRemaining((nextMonth - now).TotalSeconds, serverMonthFormatted);

			// SetTimer is passed as the completion callback, so when the month ends the countdown
			// re-arms itself; the ClearTimer call above keeps a single timer registered.
			_timer = TimerController.RegisterTimer(nextMonth, delegate(double remainingSeconds)
			{
				SetRemaining(remainingSeconds, serverMonthFormatted);
			}, Timer.TickInterval.Second, SetTimer);
		}

		void SetRemaining(double remainingSeconds, string serverMonthFormatted) {
			string remainingFormatted = Utilities.FormatTime(remainingSeconds).Bold().Color("#00AA3DFF");
			remaining.text = Models.i18n.Get("hof.remaining", "month", serverMonthFormatted, "remaining", remainingFormatted);
		}

		void Refresh()
		{
			rankingScroller.SetActive(false);
			loadingHint.SetActive(true);

			highlighter.SetActive(_myRange);
			// GetSelectedIndex returns -1 when nothing is selected, and the request then asks for
			// month index 0.
			var monthIndex = _ddlMonth.GetSelectedIndex() != -1 ? _ddlMonth.GetSelectedIndex() : 0;
			new GetRanking(_type, _myRange, monthIndex).Run(delegate(GetRanking.Result result) {
				this.SetData(result);
				SetTimer();

				rankingScroller.SetActive(true);
				loadingHint.SetActive(false);
			});
		}

		void SetData(GetRanking.Result result)
		{
			_ddlMonth.SetOptions(result.yearMonth.ToArray());
			_ddlMonth.SetSelectedIndex (result.yearMonthIndex);
			// Month picking is disabled when the server offers fewer than two months.
			_ddlMonth.enabled = result.yearMonth.Count >= 2;

			result.player.Accept(myRank);

			SetLeaders(result);

			result.player.Accept(myRankToggle);
			highlighter.SetActive(_myRange);

			SetRankingData(result);
		}

		void SetLeaders(GetRanking.Result result) {
			noData.SetActive(result.leaders.Count == 0);

			int i = 0;
			// Fills as many slots as there are leaders, capped at the slot count, and the next
			// loop hides the rest; with two leaders and three slots, slots 0 and 1 are filled and
			// slot 2 hidden.
			for (int iMax = Math.Min(result.leaders.Count, this.leaders.Length); i < iMax; i++) {
				result.leaders[i].Accept(this.leaders[i]);
				this.leaders[i].SetActive(true);
			}

			for (; i < this.leaders.Length; i++) {
				this.leaders[i].SetActive(false);
			}
		}

		void SetRankingData(GetRanking.Result result) {
			rankingScroller.SetData(result.ranking);
			if (result.ranking.Count > 0){
				_scrollArea.SetActive(true);
				rankingScroller.ToFirst();
			}else {
				_scrollArea.SetActive(false);
			}
		}

		public void ShowCurrentRanking()
		{
			currentRanking.SetActive(true);
		}

		public void ShowMyRange(bool myRange)
		{
			// Only a real change of range triggers a new request; turning it on also reveals
			// currentRanking.
			if (_myRange != myRange)
			{
				_myRange = myRange;
				Refresh();
			}

			if (_myRange)
				currentRanking.SetActive(true);
		}

		public void ToggleMyRange()
		{
			ShowMyRange(!_myRange);
		}
	}

}
