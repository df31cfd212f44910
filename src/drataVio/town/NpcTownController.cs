/*
 * Hosts a battle in a non-player town. On init it turns on the standalone effects and snaps the
 * camera to the battle start state. It also exposes its camera and battle controller to the view
 * system. Its nested states take a battle from the start screen into play. Entering hides windows
 * and the fullscreen overlay, then shows the matching HUD view and battle panel with its data.
 * Leaving hides and clears the battle panels and lets overlay feedback continue. Going from start
 * to play skips that teardown and setup, so the battle UI carries over.
 */
using drataVio.core.actions;
using drataVio.town;
using prefabs;
using scene;
using scene.ui;
using UnityEngine;

namespace drataVio.town {
	public class NpcTownController : AView {
		//	Refs:
		public NpcTownCameraController cameraController;
		public battle.NpcBattleController battleController;
		public GameObject standaloneFX;

		//- Initialization -------------------------------------------------
		protected override sealed void DoInit() {
			standaloneFX.SetActive(true);
			cameraController.SetState(NpcTownCameraController.STATE_BATTLE_START);
		}

		//- Access ---------------------------------------------------------
		public override sealed ACameraController GetCamera() { return cameraController; }

		//--------------------------------------------------------------------
		//-								Battle
		//--------------------------------------------------------------------
		public battle.ABattleController GetBattle() { return battleController; }

		//- Battle States --------------------------------------------------
		public abstract class BaseState : AViewState {
			protected readonly NpcTownController npc;

			/// <summary>
			/// Binds the state to the shared npc view from Controllers and keeps it cast to
			/// NpcTownController, so the states can reach its battle controller.
			/// </summary>
			protected BaseState(CameraState cameraState): base(Controllers.npc, cameraState) { npc = view as NpcTownController; }

			protected void PrepareBattle() {
				Window.Hide();
				UiController.overlay.HideFullscreen();
			}
			protected void UnprepareBattle() {
				npc.battleController.HideViews();
				npc.battleController.Clear();
				UiController.overlay.feedback.Continue();
			}
		}
		public sealed class BattleStartState : BaseState {
			readonly battle.BattleTargetModel _target;

			public BattleStartState(battle.BattleTargetModel target): base(NpcTownCameraController.STATE_BATTLE_START) { _target = target; }

			public override IViewState MakeSnapshot() { return this; }	// prevents overlay to go away

			protected override void DoEnter(IViewState origin) {
				PrepareBattle();
				UiController.headUpDisplay.Show(HeadUpDisplayController.View.START);
				npc.battleController.ShowStart().SetData(_target);
			}
			protected override void DoLeave(IViewState target) {
				if (target is BattlePlayState) return;	// refreshed by BattlePlayState
				UnprepareBattle();
			}
		}
		public sealed class BattlePlayState : BaseState {
			readonly GetBattleInfo.Result _result;

			/// <summary>
			/// Play reuses the battle start camera state rather than having a camera state of its
			/// own.
			/// </summary>
			public BattlePlayState(GetBattleInfo.Result result): base(NpcTownCameraController.STATE_BATTLE_START) { _result = result; }

			public override IViewState MakeSnapshot() { return this; }	// prevents overlay to go away

			protected override void DoEnter(IViewState origin) {
				// Preparation is skipped when coming from BattleStartState, because that state
				// left the battle prepared on its way out.
				if (!(origin is BattleStartState)) PrepareBattle();
				UiController.headUpDisplay.Show(HeadUpDisplayController.View.PLAY);
				npc.battleController.ShowPlay().SetData(_result);
			}
			protected override void DoLeave(IViewState target) {
				UnprepareBattle();	// NOTE: BattlePlayController main object is never hidden
			}
		}
	}
}
