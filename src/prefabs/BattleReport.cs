using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using scene.audio;
using scene.ui;

namespace prefabs
{
	/// <summary>
	/// Result of one battle (tag "battleReport"): winner, both parties with their remaining units,
	/// loot, rank points and med-evac. Init must come before the window is shown.
	/// </summary>
	public class BattleReport : FullscreenWindow
	{
		public Text headline;
		public Image resultImage;
		public Sprite victoryImage;
		public Sprite defeatImage;

		public Logo attackerLogo;
		public Text attackerName;
		public GameObject attackerUnits;
		public Logo defenderLogo;
		public Text defenderName;
		public GameObject defenderUnits;
		public RemainingUnit remainingUnitPrefab;

		public ResourceEntity money;
		public ResourceEntity uranium;
		public ResourceEntity gold;
		public ResourceEntity oil;
		public ResourceEntity cobalt;
		public Text rankPoints;
		public Text medEvac;

		private Action _closeAction;
		private GOPool<RemainingUnit> _attackerPool;
		private GOPool<RemainingUnit> _defenderPool;

		public int battleID { get; private set; }

		/// <summary>
		/// Clears the close action, so a report opened without one just closes.
		/// </summary>
		public void Init(GetBattleInfo.Result result, bool isLive)
		{
			battleID = result.battleID;
			_closeAction = null;
			if (_attackerPool == null)
			{
				_attackerPool = GOPool.Create(remainingUnitPrefab);
				_defenderPool = GOPool.Create(remainingUnitPrefab);
			}

			// The own side decides victory; a report between others counts the attacker's view.
			var user = result.defender as IUserProfile;
			bool isDefender = user != null && user.IsMyUser();
			bool isVictory = result.winner == (isDefender ? "defender" : "attacker");
			headline.text = Models.i18n.Get(isVictory ? "win" : "lose");
			resultImage.sprite = isVictory ? victoryImage : defeatImage;
			// Only a battle that just ended sounds its outcome.
			if (isLive)
				(isVictory ? Sound.VICTORY : Sound.DEFEAT).Play();

			attackerName.text = result.attacker.name;
			attackerLogo.SetData(result.attacker, true);
			defenderName.text = result.defender.name;
			defenderLogo.SetData(result.defender, true);
			SetUnits(_attackerPool, attackerUnits, result.battle.attacker);
			SetUnits(_defenderPool, defenderUnits, result.battle.defender);

			var loot = result.battle.loot;
			money.SetValue(loot.money);
			uranium.SetValue(loot.uranium);
			gold.SetValue(loot.gold);
			oil.SetValue(loot.oil);
			cobalt.SetValue(loot.cobalt);
			rankPoints.text = result.battle.rankPoints.ToString("N0");
			medEvac.text = result.battle.medEvac.ToString("N0");
		}

		/// <summary>
		/// One row per unit type the party started with; a type missing at the end was wiped out.
		/// </summary>
		private static void SetUnits(GOPool<RemainingUnit> pool, GameObject container, GetBattleInfo.BattleTeam team)
		{
			pool.Mark();
			foreach (var entry in team.startUnits)
			{
				int remaining;
				team.endUnits.TryGetValue(entry.Key, out remaining);
				pool.AddTo(container).SetData(entry.Key, entry.Value, remaining);
			}
			pool.Trim();
		}

		public void SetCloseAction(Action closeAction)
		{
			_closeAction = closeAction;
		}

		/// <summary>
		/// Hides first, so a close action that shows the next window (FeedbackController.Next)
		/// is not hidden again.
		/// </summary>
		public void OnCloseClicked()
		{
			UiController.overlay.HideFullscreen();
			if (_closeAction != null)
				_closeAction();
		}
	}
}
