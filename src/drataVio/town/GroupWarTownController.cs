/*
 * Runs the group war town view: init turns on its effects and puts the camera at the battle start
 * pose, and two nested view states drive a battle. Entering the start state hides windows and the
 * fullscreen overlay, shows the start HUD and hands the target to the start view; moving on to the
 * play state keeps that preparation and shows the play view with the fetched battle info. Leaving
 * either state for anything else hides and clears both battle views and lets the overlay feedback
 * continue.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using prefabs;
using scene;
using scene.ui;
using UnityEngine;
using battle;

namespace drataVio.town
{
	public class GroupWarTownController: AView
	{
		public GroupWarTownCameraController cameraController;
		public GroupWarBattleController battleController;

		public GameObject standaloneFX;

		/// <summary>
		/// Places the camera on the start preset before any state is entered, so the first battle
		/// state does not begin from another pose.
		/// </summary>
		protected override void DoInit ()
		{
			standaloneFX.SetActive (true);
			cameraController.SetState (GroupWarTownCameraController.STATE_BATTLE_START);
		}

		public override ACameraController GetCamera ()
		{
			return cameraController;
		}

		public ABattleController GetBattle ()
		{
			return battleController;
		}

		// state types
		public abstract class BaseState: AViewState
		{
			/// <summary>
			/// Cast from the view the base class was given, the group war controller; it is null if
			/// that controller is of another type.
			/// </summary>
			protected readonly GroupWarTownController groupWar;

			protected BaseState (CameraState cameraState): base (Controllers.groupWar, cameraState)
			{
				groupWar = view as GroupWarTownController;
			}

			protected void PrepareBattle ()
			{
				Window.Hide (false);
				UiController.overlay.HideFullscreen ();
			}

			protected void UnprepareBattle ()
			{
				// Views are hidden before being cleared, then the overlay feedback is allowed to
				// continue.
				groupWar.battleController.HideViews ();
				groupWar.battleController.Clear ();
				UiController.overlay.feedback.Continue ();
			}
		}

		public sealed class BattleStartState: BaseState
		{
			private readonly BattleTargetModel _target;

			/// <summary>
			/// The start state uses the start camera preset and keeps its target for DoEnter.
			/// </summary>
			public BattleStartState (BattleTargetModel target): base (GroupWarTownCameraController.STATE_BATTLE_START)
			{
				_target = target;
			}

			public override IViewState MakeSnapshot ()
			{
				// The state holds only a readonly field, so the same instance serves as its own
				// snapshot.
				return this;
			}

			protected override void DoEnter (IViewState origin)
			{
				PrepareBattle ();

				// must set up hud before setting the battle data (which auto goes to first step)
				UiController.headUpDisplay.Show (HeadUpDisplayController.View.START);
				groupWar.battleController.ShowStart ().SetData (_target);
			}

			protected override void DoLeave (IViewState target)
			{
				// Going straight to the play state skips cleanup, so the prepared screen carries
				// over into play.
				if (target is BattlePlayState == false) {
					UnprepareBattle ();
				}
			}
		}

		public sealed class BattlePlayState: BaseState
		{
			private readonly core.actions.GetBattleInfo.Result _result;

			/// <summary>
			/// Play also uses the start camera preset and keeps the battle result for DoEnter.
			/// </summary>
			public BattlePlayState (core.actions.GetBattleInfo.Result result): base (GroupWarTownCameraController.STATE_BATTLE_START)
			{
				_result = result;
			}
	
			public override IViewState MakeSnapshot ()
			{
				return this;
			}

			protected override void DoEnter (IViewState origin)
			{
				// Coming from the start state the screen is already prepared, so preparation runs
				// only for other origins.
				if (origin is BattleStartState == false) {
					PrepareBattle ();
				}

				// must set up hud before setting the battle data (which auto goes to first step)
				UiController.headUpDisplay.Show (HeadUpDisplayController.View.PLAY);
				groupWar.battleController.ShowPlay ().SetData (_result);
			}

			protected override void DoLeave (IViewState target)
			{
				// Leaving play always cleans up, whatever the next state is.
				UnprepareBattle ();
			}
		}
	}
}
