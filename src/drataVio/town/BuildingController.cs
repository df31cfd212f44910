/*
 * Drives the visuals of one town building. It switches between the built and ruin objects by
 * level, shows upgrade progress as a percentage in the info text through a registered timer, and
 * tints its materials on hover and selection. SetData supplies the level and the next upgrade.
 * SetInfoTextVisibility depends on _nextBuilding, so it must run after that field changes. The
 * wares and transport icons read shared model state and can queue a tutorial step for when the UI
 * is initialized.
 */
using System;
using drataVio.models;
using drataVio.town;
using scene;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.models.types;
using TimerController = drataVio.core.TimerController;

namespace drataVio.town {
	public class BuildingController : MonoBehaviour {
		public GameObject built;
		public GameObject ruin;

		public Image upgradingIcon;
		public WaresIcon waresIcon;

		public Text infoText;
		
		/// <summary>
		/// These renderers' materials are collected in Awake, so the array must already be assigned
		/// by then.
		/// </summary>
		public Renderer[] _renderers;
		private Material[] _basicMaterials;

		private static Shader _activeShader;
		private static Shader _defaultShader;

		private Town.NextEntry _nextBuilding;

		private TimerController.Timer _timer;

		private bool _selected;
		private bool _hovered;

		private void Awake () {
			// Each shader is looked up once and then shared by every building through the static
			// fields.
			_activeShader = _activeShader ?? Shader.Find("Unlit/Transparent Color");
			_defaultShader = _defaultShader ?? Shader.Find("Mobile/Diffuse");

			var materialList = new System.Collections.Generic.List<Material>(_renderers.Length);

			foreach (Renderer rendererComp in _renderers) {
				// Renderer.material returns a per-renderer instance, so later shader and color
				// changes affect only this building.
				materialList.Add(rendererComp.material);
			}

			_basicMaterials = materialList.ToArray();
		}

		private void Start () {
			// Removed again when the building is destroyed.
			Settings.BUILDING_LEVEL.Changed += OnBuildingLevelChanged;
		}

		private void OnDestroy () {
			Settings.BUILDING_LEVEL.Changed -= OnBuildingLevelChanged;
		}

		private void OnBuildingLevelChanged (bool isEnabled) {
			SetInfoTextVisibility();
		}

		private void OnEnable () {
			SetInfoTextVisibility();
		}

		private void OnDisable () {
			ClearTimer();
		}

		private void SetInfoTextVisibility () {
			// With the building-level setting on and no upgrade running, the level shows at size
			// 60. An active upgrade always shows its percentage at size 40, whatever the setting.
			// Otherwise the text is hidden.
			if (Settings.BUILDING_LEVEL.IsEnabled() && _nextBuilding == null) {
				infoText.SetActive(true);
				infoText.resizeTextMaxSize = 60;
			} else if (_nextBuilding != null) {
				infoText.SetActive(true);
				infoText.resizeTextMaxSize = 40;
			} else {
				infoText.SetActive(false);
			}
		}

		public void SetData (Town.Building building) {
			SetLevel(building.level);
			SetUpgradeInfo(building.GetNext());

			// During an upgrade the text holds the progress percentage, so the level is written
			// only when no upgrade is pending; level 0 writes an empty string.
			if (_nextBuilding == null) {
				infoText.text = building.level == 0 ? string.Empty : building.level.ToString();
			}
		}

		/// <summary>
		/// true shows the built object and false the ruin; either way any running timer and upgrade
		/// display are dropped.
		/// </summary>
		public void SetSimple (bool show) {
			SetLevel(show ? 1 : 0);
			ClearTimer();
			ClearUpgradeInfo();
		}

		private void SetLevel (int level) {
			// Level 0 or below shows the ruin.
			built.SetActive(level > 0);
			ruin.SetActive(level <= 0);
		}

		private void SetUpgradeInfo (Town.NextEntry nextBuilding) {
			// Drops the timer from an earlier call, so a building never drives two timers.
			ClearTimer();

			if (nextBuilding != null) {
				_nextBuilding = nextBuilding;

				upgradingIcon.SetActive(true);
				SetInfoTextVisibility();
				
				// When the timer ends, ClearUpgradeInfo hides the icon and switches the text back;
				// _timer stays set until the next ClearTimer.
				_timer = TimerController.RegisterTimer(nextBuilding.dtEnd, OnSecondTick, 1, ClearUpgradeInfo);
			} else {
				ClearUpgradeInfo();
			}
		}

		private void ClearTimer () {
			if (_timer != null) {
				TimerController.DeregisterTimer(_timer);
				_timer = null;
			}
		}

		private void ClearUpgradeInfo () {
			_nextBuilding = null;
			
			upgradingIcon.SetActive(false);
			SetInfoTextVisibility();
		}

		private void OnSecondTick (double remaining) {
			if (_nextBuilding == null) {
				throw new InvalidOperationException("OnSecondTick(" + remaining + ") w/ _nextBuilding = " + _nextBuilding + ", _timer = " + _timer);
			}
			
			// Progress is the elapsed share of the upgrade span; for example, a 100-second upgrade
			// with 25 seconds remaining gives 0.75, which P0 formats as a whole percentage in the
			// current culture.
			double total = (_nextBuilding.dtEnd - _nextBuilding.dtStart).TotalSeconds;
			double progress = 1d - remaining / total;

			string text = progress.ToString("P0");
			// The text is assigned only when the rounded percentage actually changes.
			if (text != infoText.text) {
				infoText.text = text;
			}
		}

		/// <summary>
		/// Each state setter returns early when nothing changes, so UpdateShader runs only on real
		/// transitions.
		/// </summary>
		public void Hover () {
			if (_hovered) return;

			_hovered = true;
			UpdateShader();
		}

		public void Unhover () {
			if (!_hovered) return;

			_hovered = false;
			UpdateShader();
		}

		public void Select () {
			if (_selected) return;

			_selected = true;
			UpdateShader();
		}

		public void Unselect () {
			if (!_selected) return;

			_selected = false;
			UpdateShader();
		}

		public void UnhoverAndUnselect () {
			if (!_hovered && !_selected) return;

			_hovered = false;
			_selected = false;
			UpdateShader();
		}

		/// <summary>
		/// Selection takes precedence over hover, and both use the active shader with a
		/// TownController color; the default branch sets only the shader and leaves the last color
		/// on the material.
		/// </summary>
		private void UpdateShader () {
			foreach (Material material in _basicMaterials) {
				if (_selected) {
					material.shader = _activeShader;
					material.color = TownController.selectedColor;
				} else if (_hovered) {
					material.shader = _activeShader;
					material.color = TownController.hoveredColor;
				} else {
					material.shader = _defaultShader;
				}
			}

		}

		public void AdjustWaresIcon (string buildingType) {
			if (waresIcon == null) {
				throw new ArgumentException("buildingType = " + buildingType + " doesn't have a waresIcon");
			}

			string wareType = Models.con.buildings[buildingType].resource;
			double maxProduction = Models.town.maxProduction[wareType];
			
			Wares.BuildingWares buildingWares = Models.wares.buildings[buildingType];
			
			// The icon appears only when the stored wares exceed 1% of the town's max production
			// for that ware; for example, a max production of 500 needs more than 5.
			waresIcon.SetActive(buildingWares.wares > 0.01 * maxProduction);
			waresIcon.AdjustRotation(buildingWares);
			waresIcon.AdjustColor(Models.town.wares[wareType], Models.town.maxWares[wareType]);

			// When the same threshold is met while the town view is active, the transfer-wares
			// tutorial step is queued; InitializedEvent runs it at once if the UI is already
			// initialized, otherwise after initialization.
			if (scene.Controllers.town.IsActive() && buildingWares.wares > 0.01 * maxProduction) {
				UiController.InitializedEvent += delegate {
					UiController.overlay.AddTutorialStep(drataVio.tutorial.Tutorial.TransferWaresStep()).Show();
				};
			}
		}

		public void AdjustTransportIcon (string buildingType, Map.Transport transport) {
			if (waresIcon == null) {
				throw new ArgumentException("buildingType = " + buildingType + " doesn't have a transportIcon");
			}

			string wareType = transport.wareType;

			// Visible only while the transport is unloading; the color comes from the town's stock
			// and cap for the transported ware.
			waresIcon.SetActive(transport.IsUnloading());
			waresIcon.AdjustColor(Models.town.wares[wareType], Models.town.maxWares[wareType]);
		}
	}
}
