/*
 * Drives the fullscreen challenge window. On enable it listens for user-model changes and requests
 * the ranking, showing a loading placeholder until RefreshRanking fills the top-three and
 * own-range rows. Each user update works out the highest selectable level, moves the level slider,
 * and through SetLevel redraws the unit counts and the award list for that level. RefreshRank
 * draws the rank badge and the progress toward the next rank threshold. Pressing start turns the
 * chosen level's unit counts into an NPC defense, puts the largest groups on the strongest
 * positions, and fades into the challenge battle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using battle;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.core.serverEvent;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.town;
using scene;
using scene.audio;
using scene.transitions;
using scene.ui;

namespace prefabs
{
	public class Challenge : FullscreenWindow
	{
		public GameObject rankingContainer;
		public GameObject rankingLoadingContainer;
		public RankingChallengeEntry[] rankingTopThree;
		public RankingChallengeEntry[] rankingMyRange;

		public Text levelText;
		public Slider levelSlider;
		public ChallengeUnit[] units;

		public ChallengeAwardEntry awardPrefab;
		public GameObject awardContainer;
		private GOPool<ChallengeAwardEntry> _awardPool;

		public Image rankImage;
		public Text rankText;
		public Slider rankSlider;
		public Text rankProgressText;
		public Text rankBonusText;

		/// <summary>
		/// Currently shown challenge level, 1-based once set. It stays 0 until the first Refresh.
		/// </summary>
		int _level;

		public void Awake()
		{
			_awardPool = GOPool.Create(awardPrefab);
		}

		public void OnEnable()
		{
			Models.AddListener(Models.Types.user, Refresh);

			rankingContainer.SetActive(false);
			rankingLoadingContainer.SetActive(true);

			new GetRankingChallenge().Run(RefreshRanking);
		}

		public void OnDisable()
		{
			Models.RemoveListener(Refresh);
		}

		void Refresh()
		{
			// new challenge unlocked?
			var maxLevel = GetMaxLevel();
			// Jumps to the newest level on the first refresh, or when the shown level is exactly
			// one below the new maximum. E.g. showing 4 when the maximum becomes 5 moves the view
			// to 5.
			if(_level == 0 || _level == maxLevel-1)
				_level = maxLevel;

			levelSlider.maxValue = maxLevel;
			// Assigning a different value raises the slider's change event. When the value already
			// equals _level nothing fires, so SetLevel is called directly and the view still
			// redraws.
			if((int)levelSlider.value != _level)
				levelSlider.value = _level;
			else
				SetLevel(_level);

			RefreshRank();
		}

		private void RefreshRank()
		{
			var rank = Models.user.challengeRank;
			var rankPoints = Models.user.challengeRankPoints;

			rankText.text = rank.ToString();
			// The badge sprite is assigned once the resource holder supplies its resources. rank -
			// rank % 10 rounds down to a multiple of ten, so 27 gives 20.
			ResourceHolder.LoadResourceEvent += resources =>
			{
				rankImage.sprite = resources.challengeRanksNamed[rank - rank % 10]; // one image every 10 ranks
			};

			rankBonusText.text = Models.i18n.Get("challenge.rankBonus", "bonus", rank);

			var ranks = Models.con.challengeRanks;
			if (rank < ranks.Length) // there is a next rank
			{
				// challengeRanks is read as cumulative thresholds, with progress measured from the
				// previous one and capped at the span. E.g. thresholds [100, 300], rank 1 and 250
				// points give a span of 200, 150 local points and a slider value of 75.
				var previousPoints = rank == 0 ? 0 : ranks[rank-1];
				var nextPoints = ranks[rank] - previousPoints;
				var localPoints = System.Math.Min(rankPoints - previousPoints, nextPoints);
				rankSlider.value = (float) localPoints / nextPoints * 100;
				rankProgressText.text = localPoints.ShortNum(false) + " / " + nextPoints.ShortNum(false);
			}
			else
			{
				// Past the last threshold the bar is full, and the text shows the points earned
				// beyond that threshold.
				rankSlider.value = 100;
				rankProgressText.text = (rankPoints - ranks[ranks.Length-1]).ShortNum(false);
			}
		}

		private void RefreshRanking(GetRankingChallenge.Result result)
		{
			// p counts the filled rows, and SetPosition(p++) gets the same index that result[p-1]
			// then reads. Visit later overwrites that position with the profile's own. Rows beyond
			// the list's length are hidden.
			var p = 0;
			foreach(var entry in rankingTopThree)
			{
				if (result.topPlayersRanking.Count <= p)
				{
					entry.SetActive(false);
				}
				else
				{
					entry
						.SetPosition(p++)
						.Visit(result.topPlayersRanking[p-1] as UserProfile);
					entry.SetActive(true);
				}
			}
			p = 0;
			foreach(var entry in rankingMyRange)
			{
				if (result.myRangeRanking.Count <= p)
				{
					entry.SetActive(false);
				}
				else
				{
					entry
						.SetPosition(p++)
						.Visit(result.myRangeRanking[p-1] as UserProfile);
					entry.SetActive(true);
				}
			}

			rankingLoadingContainer.SetActive(false);
			rankingContainer.SetActive(true);
		}

		void SetLevel(int level)
		{
			var maxLevel = GetMaxLevel();
			// Clamped to 1..maxLevel so every lookup with _level-1 stays in range.
			_level = System.Math.Max(1, System.Math.Min(level, maxLevel));
			levelText.text = Models.i18n.Get("challenge.level", "level", _level);

			var unitsAmount = Models.con.challengeUnits[_level-1];

			// Integer average of the level's counts, which ChallengeUnit uses to tint each count.
			// units and unitsAmount are indexed together.
			var avgUnits = unitsAmount.Sum(num => num) / unitsAmount.Length;
			for(int i=0, len=units.Length; i<len; i++)
				units[i].SetData(unitsAmount[i], avgUnits);

			_awardPool.Mark();

			var rankScore = Models.con.challengeRankPoints[_level-1];
			// Rank points always come first in the list, as an "exp" entry.
			_awardPool.AddTo(awardContainer).SetData("exp", rankScore);

			var awards = Models.con.challengeAwards[_level-1];
			foreach(var award in awards)
			{
				// Only the newest level lists every award. Lower levels show only money, passed as
				// -1, which ChallengeAwardEntry renders as "?".
				if (_level == maxLevel)
				{
					_awardPool.AddTo(awardContainer).SetData(award.Key, award.Value);
				}
				// We can't unlock that unit yet. We only know after submitting units. Hide it for now
				else
				{
					if(award.Key == "money")
						_awardPool.AddTo(awardContainer).SetData("money", -1);
				}
			}

			_awardPool.Trim();
		}

		int GetMaxLevel()
		{
			// The highest playable level is one past the completed level, capped at the number of
			// configured levels.
			return System.Math.Min(Models.user.challengeLevel+1, Models.con.challengeUnits.Length);
		}

		public void OnSliderChanged()
		{
			SetLevel((int) levelSlider.value);
		}

		public void OnStartClicked()
		{
			SoundController.PlaySound(Sound.BUTTON);
			var unitsAmount = Models.con.challengeUnits[_level-1];
			var deploy = new Dictionary<string, int>();
			for (int i = 0, len = unitsAmount.Length; i < len; i++)
			{
				var num = unitsAmount[i];
				// Zero counts are skipped. Index i maps to defenseUnits[i].type.
				if (num > 0)
					deploy.Add(Models.con.defenseUnits[i].type, num);
			}

			// sort them
			var defenseUnitsSorted = deploy.OrderByDescending(e => e.Value).ThenBy(e => e.Key);

			// The largest groups take the positions with the highest effect value, with ties
			// broken by higher position and then by type name. There must be at least as many
			// positions as deployed types.
			var formationsSorted = Models.con.defensePositions
				.OrderByDescending(e => e.effectValue).ThenByDescending(e => e.position)
				.ToList();

			var defensePlacement = new Dictionary<string, int>();
			var formationIndex = 0;
			foreach (var defenseUnit in defenseUnitsSorted)
			{
				defensePlacement.Add(defenseUnit.Key, formationsSorted[formationIndex++].position);
			}

			// The target ID is the challenge sector start plus the level. The fade also gets a
			// callback that shows the "challenge" window.
			var battleTarget = new BattleTargetModel(Constants.Sector.CHALLENGE_SECTOR_START_ID + _level, new NpcProfile(), deploy, defensePlacement, "default", "alpha" );
			Transitions.FadeTo(
				new ChallengeTownController.BattleStartState(battleTarget),
				() => { UiController.overlay.ShowFullscreen("challenge"); } );
		}

		public void OnCloseClicked()
		{
			SoundController.PlaySound(Sound.BUTTON);
			FullscreenWindow.Hide();
		}
	}
}
