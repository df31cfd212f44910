/*
 * Generic ranking tab whose type is parsed from rankingType. Each enable or range toggle calls
 * Refresh, which hides the list, requests the ranking for month index 0, and on reply shows the
 * player's row and fills the scroller, hiding the scroll area when the list is empty.
 */
using UnityEngine;

using drataVio.core;
using drataVio.core.actions;
using drataVio.models;

namespace prefabs
{

	public class RankingsPage : TabPage {
		public GameObject _scrollArea;
		public string rankingType;
		public RankingScroller rankingScroller;
		public GameObject loadingHint;
		public ARankingEntry _myRank;
		public GameObject highlighter;

		GetRanking.RankingType _type;
		bool _myRange = false;

		public override string GetTitle() {
			return Models.i18n.Get("ranking." + this.rankingType);
		}

		void Awake() {
			_type = GetRanking.RankingType.FromString(this.rankingType);
		}

		void OnEnable() {
			Refresh();
		}
		
		public void Refresh() {
			this.rankingScroller.SetActive(false);
			this.loadingHint.SetActive(true);

			this.highlighter.SetActive(_myRange);
			new GetRanking(_type, _myRange, 0).Run(delegate(GetRanking.Result result) {
				this.SetData(result);

				this.rankingScroller.SetActive(true);
				this.loadingHint.SetActive(false);
			});
		}
		
		void SetData(GetRanking.Result result)
		{
			result.player.Accept(_myRank);

			rankingScroller.SetData(result.ranking);
			if (result.ranking.Count > 0){
				rankingScroller.ToFirst();
				_scrollArea.SetActive(true);
			} else {
				_scrollArea.SetActive(false);
			}
		}

		public void ToggleMyRange() {
			// Every toggle flips the range and sends a new request; Refresh then sets the
			// highlighter from the flag.
			this._myRange = !this._myRange;
			Refresh();
		}
	}

}
