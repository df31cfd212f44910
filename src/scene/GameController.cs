using UnityEngine;
using UnityEngine.UI;
using scene;
using scene.transitions;
using scene.ui;
using drataVio.town;
using drataVio.map;
using battle;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.tutorial;
using prefabs;
using System;
using System.Collections.Generic;
using merc.core.payment;
using System.Linq;
using drataVio.models.types;
using RSG;

namespace scene {

	/*
	 * A GameController is the main controller for each separate scene. Every scene needs a corresponding instance.
	 */
	public class GameController : MonoBehaviour {

		/// <summary>
		/// Set in Awake; the most recently woken controller wins.
		/// </summary>
		public static GameController instance;
		public TownController town;
		public MapController map;
		public NpcTownController npc;
		public ChallengeTownController challenge;
		public GroupWarTownController groupWar;
		public BattleController battle;
		public Button pvpButton;
		public GameObject groupWarCountdown;
		public GameObject groupWarStandings;
		public prefabs.ChatOverlay chatOverlay;

		/*
		 * Holds all the views. An AView corresponds to a rendered viewport, e.g. containing the current view of the table by its own camera.
		 */
		public AView[] views;

		/*
		 * Keep track of the view histrory. A view-transition is recorded so that the system can go back, closing the current view and restoring
		 * the previous view where everything is left as it was (e.g. camera position).
		 */
		public Stack<IViewState> _stateHistory = new Stack<IViewState>();

		private bool _transitionIsRunning;
		public IPaymentController payment;

		private Func<IPromise> UpdateViewDeferred;

		private void Awake() {
			instance = this;

			if (App.instance == null) {
				gameObject.AddComponent<App>();
			}
			// initialize all views (GetCamera => LazyInit)
			foreach (var view in views) {
				view.Init();
			}

			// The map and town states form a base of two entries that ViewBack never pops; the
			// town state is on top at start.
			_stateHistory.Push(new MapController.DefaultState());
			_stateHistory.Push(new TownController.DefaultState());
			ChangeEventSource<User>.Changed += OnUserChanged;
			ChangeEventSource<Town>.Changed += OnTownChanged;
			ChangeEventSource<Map>.Changed += OnMapChanged;
			Models.AddListener(Models.Types.group | Models.Types.all, RefreshGroupWarInfo);

			payment = new UnityPaymentController();

			// Chat overlay settings are wired only after the UI is initialized because the setting
			// is read from it.
			UiController.InitializedEvent += () => {
				Settings.CHAT_OVERLAY.Changed += OnChatOverlayChanged;
				OnChatOverlayChanged(Settings.CHAT_OVERLAY.IsEnabled());
			};
		}

		private void OnChatOverlayChanged(bool isEnabled) {
			chatOverlay.SetActive(isEnabled);
		}

		// The events are static: a controller of a scene loaded again must not be called any more.
		private void OnDestroy() {
			ChangeEventSource<User>.Changed -= OnUserChanged;
			ChangeEventSource<Town>.Changed -= OnTownChanged;
			ChangeEventSource<Map>.Changed -= OnMapChanged;
			Models.RemoveListener(RefreshGroupWarInfo);
			Settings.CHAT_OVERLAY.Changed -= OnChatOverlayChanged;
		}

		private void Update() {
			// The back key closes the topmost layer first, in this order: battle, fullscreen
			// window, window, shop, build panel; if none is open, it opens the menu.
			if (Input.GetKeyUp(KeyCode.Escape)) {
				//back button pressed close overlay or open menu
				if (battle.IsActive()) {
					instance.ViewBackInstant();
				} else if (UiController.overlay.fullscreenWindow.IsVisible()) {
					FullscreenWindow.Hide();
				} else if (Window.IsVisible()) { 
					Window.Hide(true);
				} else if (UiController.overlay.shop.IsActive()) {
					UiController.overlay.shop.SlideOut();
				} else if (UiController.overlay.build.IsActive()) {
					UiController.overlay.build.SlideOut();
				} else {
					Window.Show("menu");
				}
			}
		}

		private void OnUserChanged(object sender, ChangedArgs<User> e) {
			pvpButton.SetActive(Models.user.rankPoints > 0);
			// The name check is deferred until the UI is ready.
			UiController.InitializedEvent += () => {
				if(String.IsNullOrEmpty(Models.user.name)) {
					UiController.overlay.ShowFullscreen("nameOrLogin");
				} else {
					UiController.overlay.AddTutorialStep(Tutorial.WelcomeStep()).Show();
				}
			};
		}

		private void RefreshGroupWarInfo() {
			groupWarCountdown.SetActive(
				Models.user.hasGroup && 
				(Models.all.nextGroupWar.HasValue || 
				Models.group.groupWarRegistration != null)
			);
			groupWarStandings.SetActive(Models.user.hasGroup && Models.group.groupWar != null);
		}

		private void OnTownChanged(object sender, ChangedArgs<Town> args) {
			UiController.InitializedEvent += () => {
				UiController.overlay
					.AddTutorialStep(Tutorial.MainBuildingStep())
					.AddTutorialStep(Tutorial.TrainingStep())
					.AddTutorialStep(Tutorial.RadomeReadyStep())
					.AddTutorialStep(Tutorial.EnergyStep())
					.Show();
			};
		}

		private void OnMapChanged(object sender, ChangedArgs<Map> args) {
			UiController.InitializedEvent += () => {
				UiController.overlay.AddTutorialStep(Tutorial.OutpostAvailableStep()).Show();
			};
		}

		public void ViewBackInstant() {
			ViewBack(Transitions.INSTANT);
		}

		public void ViewBackPan() {
			ViewBack(Transitions.PAN);
		}

		[FlagsAttribute]
		private enum Mode { ADD = 1, REPLACE = 2 }

		/*
		 * Change between e.g. town and map
		 */
		public void NextView(ITransition transition, IViewState target, Action customRestoreAction = null) {
			AddOrReplaceView(transition, target, Mode.ADD, customRestoreAction);
		}

		public void ReplaceView(ITransition transition, IViewState target, System.Action customRestoreAction = null) {
			AddOrReplaceView(transition, target, Mode.REPLACE, customRestoreAction);
		}

		/*
		 * View to restore when leaving the current one (goes back until the town-view).
		 */
		public void ViewBack(ITransition transition) {
			// A count of 2 means only the map and town base states remain, so there is nothing to
			// go back to.
			if (_transitionIsRunning || _stateHistory.Count == 2)
				return;
			_transitionIsRunning = true;
			DoRunTransition(transition, _stateHistory.Pop(), _stateHistory.Peek());
		}

		public void UpdateView(IViewState updated, params Type[] toUpdate) {
			if (_transitionIsRunning) {
				// While a transition runs, only the latest update request is kept; DoRunTransition
				// chains it after the current transition.
				UpdateViewDeferred = () => DoUpdateView(updated, toUpdate).Then(() => UpdateViewDeferred = null);
				return;
			}
			_transitionIsRunning = true;
			DoUpdateView(updated, toUpdate).Done(() => _transitionIsRunning = false);
		}

		/*
		 * Deactivate the current view and restore the target one. The current view is omitted to be deactivated when both views contain the mapview.
		 */
		private void AddOrReplaceView(ITransition transition, IViewState target, Mode mode, System.Action customRestoreAction) {
			if(_transitionIsRunning)
				return;
			_transitionIsRunning = true;
			var origin = _stateHistory.Peek();
			// Replace mode, or a target of the same type as the current state, pops the current
			// state so the history does not grow with duplicates.
			if ((mode == Mode.REPLACE) || (origin.GetType() == target.GetType())) {
				_stateHistory.Pop();
			}
			if (customRestoreAction != null) {
				origin.SetEnterAction(customRestoreAction);
			}
			// The target is pushed only after the transition finishes; until then the origin is
			// still on top of the stack.
			DoRunTransition(transition, origin.MakeSnapshot(), target, () => _stateHistory.Push(target));
		}

		private IPromise DoUpdateView(IViewState updated, Type[] toUpdate) {
			// Marks every matching state in the history, so states further down are replaced when
			// they are next entered.
			foreach (var s in _stateHistory) {
				if (toUpdate.Contains(s.GetType())) {
					s.Updated = updated;
				}
			}
			var origin = _stateHistory.Peek();
			return origin.Updated == null ? Promise.Resolved() : ReplaceUpdated(origin);
		}

		private IPromise ReplaceUpdated(IViewState target) {
			return Transitions.INSTANT.Run(target, target.Updated).Then(() => {
				_stateHistory.Pop();
				_stateHistory.Push(target.Updated);
				});
		}

		/// <summary>
		/// Order: transition, then the done handler (which puts the target on top of the history),
		/// then swap in any updated state, then a deferred update; the running flag is cleared
		/// only at the end.
		/// </summary>
		private void DoRunTransition(ITransition transition, IViewState origin, IViewState target, System.Action doneHandler = null) {
			var p = transition.Run(origin, target);
			if (doneHandler != null) {
				p = p.Then(doneHandler);
			}
			if (target.Updated != null) {
				p = p.Then(() => ReplaceUpdated(target));
			}
			// Read when the transition ends, so an update asked for while it ran is chained too.
			p = p.Then(() => UpdateViewDeferred != null ? UpdateViewDeferred() : Promise.Resolved());
			p.Done(() => _transitionIsRunning = false);
		}

		public void ToggleMap() {
			if (_transitionIsRunning)
				return;
			_transitionIsRunning = true;
			// Swaps the two top entries of the history, which are the town and map base states at
			// the root, and restores them in swapped order after the transition.
			var origin = _stateHistory.Pop().MakeSnapshot();
			var target = _stateHistory.Pop();
			DoRunTransition(Transitions.INSTANT, origin, target, () => { _stateHistory.Push(origin); _stateHistory.Push(target); });
		}

		public void ShowPvPDetails() {
			new GetDuelOpponent()
				.SetButton(pvpButton)
				.Run(result => {
					if (result.duel.IsBattleActive()) {
						Controllers.battle.ShowBattlePlay(result.duel.GetActiveBattle().battleID);
					} else {
						Window.Show<PvPDetailsPage>("pvpDetails", wc =>{ wc.UpdateData(result.duel); });
					}
				});
		}

		public void Logout() {
			new LogoutUser().Run();
		}

		public void Quit() {
			Application.Quit();
		}

		public void Reload() {
			Application.Quit();
		}
	}

}
