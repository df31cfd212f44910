/*
 * Page listing every rank and the player's progress toward the next one. The rows are built lazily
 * on the first User.Changed event received while enabled, and each event then refreshes the
 * progress bar, point text, icons and the highlighted row.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using drataVio.models;
using drataVio.core;
using prefabs;

public class RanksPage: Page {
	public GameObject rankPrefab;
	public Text rankPoints;
	public Slider progress;
	public Image currentRankIcon;
	public Image nextRankIcon;
	public GameObject leftCol;
	public GameObject rightCol;

	private int _currentRank;
	private int _currentProgress = -1;
	private List<RankItem> _ranks;

	public override string GetTitle() {
		return Models.i18n.Get("ranksOverview");
	}

	private void OnEnable() {
		User.Changed += OnUserChange;
	}

	private void OnDisable() {
		User.Changed -= OnUserChange;
	}

	public void OnUserChange(object sender, ChangedArgs<User> args) {
		if (_ranks == null) {
			this.Init();
		}

		this.UpdateCurrentRank(args.Now);
	}

	void Init() {
		_ranks = new List<RankItem>();

		int totalRanks = Models.con.ranks.Count;
		for (int i = 1; i <= totalRanks; i++) {
			// Integer division puts the first half in the left column; with 9 ranks, 9 / 2 = 4, so
			// ranks 1–4 go left and 5–9 go right.
			GameObject target = i <= totalRanks / 2 ? leftCol : rightCol;
			RankItem rank = target.AddInstance<RankItem>(rankPrefab);
			rank.Init(i);
			_ranks.Add(rank);
		}
	}

	void UpdateCurrentRank(User user) {
		// At the top rank there is no next threshold, so the method returns before the progress,
		// icons or highlight change.
		if (user.rank == Models.con.ranks.Count) {
			return;
		}

		_currentProgress = user.rankProgress;
		progress.value = _currentProgress;

		// ranks holds point thresholds indexed by rank - 1; with ranks [0, 100, 250], rank 2 and
		// 180 points give "80 / 150".
		int oldRankPoints = Models.con.ranks[user.rank - 1];
		int nextRankPoints = Models.con.ranks[user.rank];
		int currentRankPoints = user.rankPoints;

		rankPoints.text = string.Format("{0} / {1}", currentRankPoints - oldRankPoints, nextRankPoints - oldRankPoints);

		currentRankIcon.sprite = Models.con.GetRankSprite(user.rank);
		nextRankIcon.sprite = Models.con.GetRankSprite(user.rank + 1);

		if (user.rank == _currentRank)
			return;

		// _currentRank starts at 0, meaning no row is highlighted yet, so there is nothing to
		// reset.
		if (_currentRank > 0)
			_ranks[_currentRank - 1].SetNormal();

		_ranks[user.rank - 1].SetCurrent();
		_currentRank = user.rank;
	}
}
