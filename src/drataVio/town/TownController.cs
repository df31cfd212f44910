/*
 * Runs the player's town view and its visits to other towns. In the own town, it hovers the
 * building under the moving mouse and treats a short click as a tap that selects buildings or
 * triggers icons. It also refreshes buildings, decorations, and ware and transport icons from
 * model change events. VisitTown switches to visit mode for another profile. In that mode model
 * updates are ignored, a camera layer is hidden, buildings and decorations follow the visited
 * profile, and taps reach only visit icons and decorations. ResetTownVisit undoes this and redraws
 * from the current models. The nested states enter and leave battles and visits through these two
 * methods.
 */
using System;
using System.Collections.Generic;
using battle;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.tutorial;
using prefabs;
using scene;
using scene.ui;
using UnityEngine;
using UnityEngine.EventSystems;

namespace drataVio.town {
	public class TownController : AView, IBattleView {
		//	Consts and Statics:
		public static readonly Color hoveredColor = new Color32(153, 153, 153, 255);
		public static readonly Color selectedColor = new Color32(135, 135, 135, 255);
		/// <summary>
		/// Maps a transport's ware type to the building key that shows its transport icon;
		/// StringDictionary lookups ignore case. OnMapChanged looks up each transport through it.
		/// </summary>
		static readonly System.Collections.Specialized.StringDictionary WARETYPE_TO_SHOP = new System.Collections.Specialized.StringDictionary {
			{"uranium", "uranium"},
			{"gold", "gold"},
			{"oil", "oil"},
			{"cobalt", "cobalt"},
		};

		//	Refs:
		public TownCameraController cameraController;
		public TownBattleController battleController;
		public BuildingController[] buildingList;
		public DecorationController[] townDecorations;
		public GameObject standaloneFX; 

		//- Vars:
		Dictionary<string, BuildingController> _buildings;  // by building-name. Because we don't have an interface we only index on concrete class
		bool _visitMode;  // we are in visit mode
		IUserProfileable _owner;  // can be set (visit) or not (own town)
		bool _interactable = true;  // a visit can be interactable or not (visiting a villain)
		Vector2 _touchStartPos;   // to calculate tap drag
		List<DecorationController> _activeVisitTownDecorations = new List<DecorationController>();	// relevant only for OWN town
		/// <summary>
		/// The last mouse position checked for hover, so the hover raycast runs only on frames
		/// where the mouse moved.
		/// </summary>
		Vector3 _prevMousePosition;


#region Initialization
		//	Use this for initialization
		protected override sealed void DoInit () {
			// make building dictionary by building-name
			_buildings = new Dictionary<string, BuildingController>(buildingList.Length);
			foreach (var building in buildingList)
				_buildings.Add(building.tag, building);
			foreach (var decoration in townDecorations)
				decoration.Init();

			standaloneFX.SetActive(true);	// NOTE: the view has other fx like rain etc, that MUST be ON
			cameraController.SetState(TownCameraController.STATE_DEFAULT);
		}
#endregion


#region Update and scene listening
		//	Update is called once per frame
		void Update () {
			if(!_visitMode && _interactable && _prevMousePosition != Input.mousePosition) { //only when mouse moves on town, not on visit mode
				Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast(r, out hit,200)) {
					if (hit.transform.CompareTag("building")) {
						// The hit collider sits two levels below the object whose tag names the
						// building, so the grandparent tag is the key into _buildings.
						var name = hit.transform.parent.parent.tag;
						HoverBuilding(name);
					} else {
						UnhoverAllBuildings();
					}
				} else {
					UnhoverAllBuildings();
				}
				_prevMousePosition = Input.mousePosition;
			}
			if (Input.GetMouseButtonDown(0)) {
				_touchStartPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			} else if (Input.GetMouseButtonUp(0) && !EventSystem.current.currentSelectedGameObject && !Utilities.IsPointerOverUIObject()) {
				if (Vector2.Distance (_touchStartPos, new Vector2 (Input.mousePosition.x, Input.mousePosition.y)) < 20) {
						ProcessTouch(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
				}
			}
		}

		void OnEnable() {
			// The model listeners are added only once the UI reports it is initialized, inside a
			// handler on its InitializedEvent.
			UiController.InitializedEvent += delegate {
				// listen to model changes
				Town.Changed += OnTownChanged;
				Map.Changed += OnMapChanged;
				Models.AddListener(Models.Types.user | Models.Types.wares, OnUserOrWaresChanged);
			};
		}
		void OnDisable() {
			UiController.InitializedEvent += delegate {
				// listen to model changes
				Town.Changed -= OnTownChanged;
				Map.Changed -= OnMapChanged;
				Models.RemoveListener(OnUserOrWaresChanged);
			};
		}
		/// <summary>
		/// Acts only in the own town, because during a visit the model town is not the one on
		/// screen. ResetTownVisit also calls this with a null sender to redraw.
		/// </summary>
		void OnTownChanged(object sender, ChangedArgs<Town> args) { if(!_visitMode) RefreshDisplay(args.Now.buildings);}
		void RefreshDisplay(Dictionary<string, Town.Building> buildings) {
			foreach(var buildingController in _buildings) {
				// Every building controller needs an entry under its key in the model's buildings.
				// A missing key throws KeyNotFoundException.
				buildingController.Value.SetData(buildings[buildingController.Key]);
			}
		}

		void UpdateTownDecorations() {
			// Rebuilds the list from scratch on every call. It keeps only decorations that
			// MaybeShow reports as shown and that have a visit icon, and AdjustAllWaresIcons then
			// works on this list.
			_activeVisitTownDecorations.Clear();
			foreach(var decoration in townDecorations) {
				var active = decoration.MaybeShow(Models.user);
				if (active && decoration.visitIcon) {
					_activeVisitTownDecorations.Add(decoration);
				}
			}
		}

		void AdjustAllWaresIcons() {
			foreach (var decoration in _activeVisitTownDecorations) {
				Wares.DecorationWares dw;
				// TryGetValue leaves dw null when the model has no wares at this decoration's
				// position, and that null is still passed on to the decoration.
				Models.wares.decorations.TryGetValue(decoration.GetPosition(), out dw);
				decoration.AdjustWaresIcon(dw);
			}
		}

		void OnUserOrWaresChanged(Models.Types types) {
			if (_visitMode) return;	// Models don't represent the visited town
			// The flags are tested separately, so a call carrying both user and wares runs both
			// branches, as ResetTownVisit does.
			if((types & Models.Types.user) != 0) UpdateTownDecorations();
			if((types & Models.Types.wares) != 0) {
				foreach (string wareType in Models.wares.buildings.Keys) {
					BuildingController building;
					// Only ware types that match a building key update an icon; the others are
					// skipped.
					if (_buildings.TryGetValue(wareType, out building))
						building.AdjustWaresIcon(wareType);
				}
				if (_activeVisitTownDecorations.Count == 0) UpdateTownDecorations();	// NOTE: corrective in case wares recived before user
			}
			// Decoration ware icons are adjusted on every call in the own town, whichever flag was
			// set.
			AdjustAllWaresIcons();
		}
		void OnMapChanged(object sender, ChangedArgs<Map> args) {
			// The same mapped key picks both the building and the icon type. A ware type missing
			// from WARETYPE_TO_SHOP maps to null, and the dictionary lookup then throws.
			foreach (var transport in args.Now.transports.Values)
				_buildings[WARETYPE_TO_SHOP[transport.wareType]].AdjustTransportIcon(WARETYPE_TO_SHOP[transport.wareType], transport);
		}
#endregion

#region Touch processing
		void ProcessTouch(Vector2 pos) {
			// Non-interactable visits, as used in battles, ignore taps entirely. Interactable
			// visits are sent to ProcessVisitTouch.
			if (!_interactable) return;
			if (_visitMode) {
				ProcessVisitTouch(pos);
				return;
			}
			Ray r = Camera.main.ScreenPointToRay(pos);
			RaycastHit hit;
			// Only the first collider within 200 units counts, and its tag decides the action.
			// Tags not listed below do nothing.
			if (Physics.Raycast(r, out hit,200)) {
				if (hit.transform.CompareTag("building")) {
					var name = hit.transform.parent.parent.tag;
					SelectBuilding(name);
					UiController.headUpDisplay.ShowBuildingMenu(name);
				} else if (hit.transform.CompareTag ("waresIcon")) {
					hit.transform.GetComponent<WaresIcon>().OnClick(pos);
				} else if (hit.transform.CompareTag("xmasEvent")) {			
					// Uses the hit object's tag as the window name.
					Window.Show(hit.transform.tag);
				} else if(hit.transform.CompareTag ("decoration")){
					hit.transform.GetComponent<DecorationController>().OnClickShowVisitors();
				} else if(hit.transform.CompareTag ("decorationWaresIcon")){
					hit.transform.GetComponent<DecorationWaresIcon>().OnClick(pos);
				}
			} else {
				// A tap on empty space closes the building menu and any window, and drops the
				// selection.
				UiController.headUpDisplay.HideBuildingMenu();
				Window.Hide(Window.IsVisible());	// NOTE: no show tween, so hide or show both hide the window!
				UnselectAllBuildings();
			}
		}
		void ProcessVisitTouch(Vector2 pos) {
			Ray r = Camera.main.ScreenPointToRay(pos);
			RaycastHit hit;
			if (Physics.Raycast(r, out hit,200)) {
				if (hit.transform.CompareTag ("visitIcon")){
					hit.transform.GetComponent<VisitIcon>().OnClick();
				}
				else if (hit.transform.CompareTag ("decoration")) {
					hit.transform.GetComponent<DecorationController>().OnClickVisit();
				}
			}
		}
		void HoverBuilding(string type) {
			// Hover and select both walk every building, so the named one is marked and all others
			// are cleared. A name with no match clears them all.
			foreach (var b in _buildings) {
				if (b.Key == type)
					b.Value.Hover();
				else
					b.Value.Unhover();
			}
		}
		void UnhoverAllBuildings() {
			foreach (var b in _buildings) {
				b.Value.Unhover();
			}
		}
		void SelectBuilding(string type) {
			foreach (var b in _buildings) {
				if (b.Key == type)
					b.Value.Select();
				else
					b.Value.Unselect();
			}
		}
		void UnselectAllBuildings() {
			foreach (var b in _buildings.Values) b.Unselect();
		}
		void UnhoverAndUnselectAllBuildings() {
			foreach (var b in _buildings.Values) b.UnhoverAndUnselect();
		}
#endregion


#region Town visiting
		void VisitTown(IUserProfileable userProfileable, bool interactable) {
			// A null profile throws here before any mode changes. This includes a profile that
			// failed the 'as' cast in a state.
			if (userProfileable == null) throw new ArgumentNullException("userProfileable");

			_visitMode = true;
			_interactable = interactable;
			// The mode flags are set before DecorateTown because it passes _interactable to the
			// visit icons.
			cameraController.IgnoreLayer(TownCameraController.IGNORE_DURING_VISIT_LAYER);
			_owner = userProfileable;
			foreach (var buildingController in _buildings) {
				// mark simple (build in gray)
				buildingController.Value.SetSimple(userProfileable.builtBuildings.Contains(buildingController.Key));
			}
			DecorateTown(userProfileable);
			UiController.headUpDisplay.HideBuildingMenu();
			Window.Hide(Window.IsVisible());
			// Clears the own town's building menu, windows, hover and selection so none of them
			// show over the visited town.
			UnhoverAndUnselectAllBuildings();
		}
		void ResetTownVisit() {
			// reset mode
			_visitMode = false;
			_interactable = true;
			cameraController.UnignoreLayer(TownCameraController.IGNORE_DURING_VISIT_LAYER);
			
			// reset display from the model
			OnTownChanged(null, new ChangedArgs<Town>(null, Models.town));
			OnMapChanged(null, new ChangedArgs<Map>(null, Models.map));
			OnUserOrWaresChanged(Models.Types.user | Models.Types.wares);
		}
		public void UpdateOwner(IUserProfileable profile) {
			// Only valid during a visit. It swaps the owner and redecorates, leaving the building
			// states set by VisitTown as they are.
			if (!_visitMode) throw new InvalidOperationException("UpdateOwner(), but not in visitMode");
			_owner = profile;
			DecorateTown(profile);
		}
		private void DecorateTown(IUserProfileable profile) {
			foreach(var decoration in townDecorations) {
				var active = decoration.MaybeShow(profile);
				if (active && decoration.visitIcon) {
					// Unlike UpdateTownDecorations, active visit icons here only receive the
					// interactable flag and are not collected into _activeVisitTownDecorations.
					decoration.AdjustVisitIcon(_interactable);
				}
			}
		}
		public IUserProfileable GetOwner() {return _owner;}
#endregion


		//--------------------------------------------------------------------
		//-								Battle states
		//--------------------------------------------------------------------
		public ABattleController GetBattle() { return battleController; }

		public override ACameraController GetCamera() { return cameraController; }

		// NOTE: these methods are in TownController in order to keep the visit protocol together
		public abstract class BaseState : AViewState {
			protected readonly TownController town;

			/// <summary>
			/// Binds the state to the shared town view from Controllers. The cast to TownController
			/// gives the states access to VisitTown and the battle controller.
			/// </summary>
			protected BaseState(CameraState cameraState): base(Controllers.town, cameraState) { town = view as TownController; }

			protected void PrepareBattle() {
				Window.Hide();
				UiController.overlay.HideFullscreen();
			}
			protected void UnprepareBattle() {
				town.battleController.HideViews();
				town.battleController.Clear();
				UiController.overlay.feedback.Continue();
			}
		}
		public sealed class DefaultState : BaseState {
			public DefaultState(): base(TownCameraController.STATE_DEFAULT) {}
			protected override void DoEnter(IViewState origin) {
				UiController.headUpDisplay.Show(HeadUpDisplayController.View.MAIN);
			}
			protected override void DoLeave(IViewState target) {
				UiController.headUpDisplay.HideBuildingMenu();
			}
		}
		public sealed class BattleDefenseState : BaseState {
			public BattleDefenseState(): base(TownCameraController.STATE_BATTLE_DEFENSE) {}

			public override IViewState MakeSnapshot() { return this; }	// prevents overlay to go away

			protected override void DoEnter(IViewState origin) {
				PrepareBattle();
				// Defense stays in the player's own town but hides the same layer a visit hides.
				// It shows the defense panel without data.
				town.cameraController.IgnoreLayer(TownCameraController.IGNORE_DURING_VISIT_LAYER);
				UiController.headUpDisplay.Show(HeadUpDisplayController.View.DEFENCE);
				town.battleController.ShowDefense();
			}
			protected override void DoLeave(IViewState target) {
				UnprepareBattle();
				town.cameraController.UnignoreLayer(TownCameraController.IGNORE_DURING_VISIT_LAYER);
			}
		}
		public sealed class BattleStartState : BaseState {
			readonly BattleTargetModel _target;

			public BattleStartState(BattleTargetModel target): base(TownCameraController.STATE_BATTLE_START) { _target = target; }

			public override IViewState MakeSnapshot() { return this; }	// prevents overlay to go away

			protected override void DoEnter(IViewState origin) {
				PrepareBattle();
				// Shows the target's profile as a non-interactable visit under the battle UI.
				// VisitTown throws if the profile is not an IUserProfileable.
				town.VisitTown(_target.profile as IUserProfileable, false);
				UiController.headUpDisplay.Show(HeadUpDisplayController.View.START);
				town.battleController.ShowStart().SetData(_target);
			}
			protected override void DoLeave(IViewState target) {
				// ResetTownVisit runs on every exit, even into BattlePlayState, which then starts
				// its own visit of the defender.
				if (!(target is BattlePlayState)) UnprepareBattle();	// otherwise refreshed by BattlePlayState
				town.ResetTownVisit();
			}
		}
		public sealed class BattlePlayState : BaseState {
			readonly GetBattleInfo.Result _result;

			public BattlePlayState(GetBattleInfo.Result result): base(TownCameraController.STATE_BATTLE_START) { _result = result; }

			public override IViewState MakeSnapshot() { return this; }	// prevents overlay to go away

			protected override void DoEnter(IViewState origin) {
				if (!(origin is BattleStartState)) PrepareBattle();
				// The town shown during play is the defender's, again as a non-interactable visit.
				town.VisitTown(_result.defender as IUserProfileable, false);
				
				UiController.headUpDisplay.Show(HeadUpDisplayController.View.PLAY);
				town.battleController.ShowPlay().SetData(_result);
			}
			protected override void DoLeave(IViewState target) {
				UnprepareBattle();	// NOTE: BattlePlayController main object is never hidden
				town.ResetTownVisit();
			}
		}
		public sealed class VisitState : BaseState {
			//	Vars:
			readonly IProfile _owner;

			/// <summary>
			/// Uses the default camera state, unlike the battle states.
			/// </summary>
			public VisitState(IProfile owner): base(TownCameraController.STATE_DEFAULT) { _owner = owner; }

			/// <summary>
			/// Repeats PrepareBattle's steps inline, then opens an interactable visit so that visit
			/// icons and decorations respond to taps.
			/// </summary>
			protected override void DoEnter(IViewState origin) {
				Window.Hide();
				UiController.overlay.HideFullscreen();
				town.VisitTown(_owner as IUserProfileable, true);

				UiController.headUpDisplay.Show(HeadUpDisplayController.View.EXIT_TOWN);
			}
			protected override void DoLeave(IViewState target) {
				town.ResetTownVisit();
			}
		}
	}
}
