/*
 * Shows one of two battle views for a group war battle at a time, clears them along with the base
 * class's units, and reports the battle active while either view is shown. The pan methods move
 * the view's camera between the group war camera presets for the battle's start, middle and end.
 */
using battle.play;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.town;
using UnityEngine;

namespace battle
{
	public class GroupWarBattleController: ABattleController
	{
		public BattlePlayController battlePlay;
		public start.BattleStartController battleStart;

		public BattlePlayController ShowPlay ()
		{
			// Hiding both views first leaves the returned view as the only one shown; the caller
			// then gives it its data.
			HideViews ();
			battlePlay.gameObject.SetActive (true);
			return battlePlay;
		}

		public start.BattleStartController ShowStart ()
		{
			HideViews ();
			battleStart.gameObject.SetActive (true);
			return battleStart;
		}

		public void HideViews ()
		{
			battlePlay.SetActive(false);
			battleStart.SetActive(false);
		}

		public void Clear ()
		{
			// Units are removed through the base class before each view clears its own state.
			RemoveAllUnits ();
			battlePlay.Clear ();
			battleStart.Clear ();
		}

		override public bool IsActive ()
		{
			// Uses activeSelf, so a view counts as shown even under an inactive parent.
			return battlePlay.gameObject.activeSelf || 	
				battleStart.gameObject.activeSelf;
		}

		public override void PanCameraToStart ()
		{
			view.GetCamera ().PanTo (GroupWarTownCameraController.STATE_BATTLE_START);
		}

		public override void PanCameraToMiddle ()
		{
			view.GetCamera ().PanTo (GroupWarTownCameraController.STATE_BATTLE_MIDDLE);
		}

		public override void PanCameraToEnd ()
		{
			view.GetCamera ().PanTo (GroupWarTownCameraController.STATE_BATTLE_END);
		}

	}

}
