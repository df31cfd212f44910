/*
 * Switches a town battle between its start, play and defense panels. Each Show method first hides
 * all three panels, then activates one and returns it so the caller can hand it data. Clear resets
 * units and every panel together, and the pan methods aim the view's camera at fixed battle camera
 * states.
 */
using battle.defense;
using battle.play;
using battle.start;
using drataVio.core;
using drataVio.models;
using drataVio.town;
using scene;
using UnityEngine;

namespace battle {
	public class TownBattleController : ABattleController {
		//	Refs:
		public play.BattlePlayController battlePlay;
		public start.BattleStartController battleStart;
		public BattleDefenseController battleDefense;

		public play.BattlePlayController ShowPlay() {
			HideViews();
			battlePlay.gameObject.SetActive(true);
			return battlePlay;
		}
		public start.BattleStartController ShowStart() {
			HideViews();
			battleStart.gameObject.SetActive(true);
			return battleStart;
		}
		public BattleDefenseController ShowDefense() {
			HideViews();
			battleDefense.gameObject.SetActive(true);
			return battleDefense;
		}
		public void HideViews() {
			battlePlay.SetActive(false);
			battleStart.SetActive(false);
			battleDefense.SetActive(false);
		}
		/// <summary>
		/// Removes units through the base class before clearing each panel. The town battle states
		/// call this right after HideViews when they tear a battle down.
		/// </summary>
		public void Clear() {
			RemoveAllUnits();
			battlePlay.Clear();
			battleDefense.Clear();
			battleStart.Clear();
		}

		/// <summary>
		/// Counts the battle as active while any of the three panel objects is active itself;
		/// activeSelf ignores whether their parents are active.
		/// </summary>
		public override bool IsActive() { return battlePlay.gameObject.activeSelf || battleStart.gameObject.activeSelf || battleDefense.gameObject.activeSelf; }

		/// <summary>
		/// The three pan methods map start, middle and end to the matching TownCameraController
		/// states through the view's camera.
		/// </summary>
		public override void PanCameraToStart() {  view.GetCamera().PanTo(TownCameraController.STATE_BATTLE_START);  }
		public override void PanCameraToMiddle() {  view.GetCamera().PanTo(TownCameraController.STATE_BATTLE_MIDDLE);  }
		public override void PanCameraToEnd() {  view.GetCamera().PanTo(TownCameraController.STATE_BATTLE_END);  }
	}
}
