/*
 * Toggles HUD parts from a flag set of views and remembers the current set so that parts can be
 * hidden individually. When the chat overlay setting is on, battle views close the chat overlay.
 * Leaving them reopens it if it was open before.
 */
using System;
using drataVio.models;
using drataVio.models.types;
using prefabs;
using UnityEngine;
using UnityEngine.UI;

namespace scene.ui {
    public class HeadUpDisplayController : MonoBehaviour {
        public GameObject main;
        public BuildingMenu buildingMenu;
		
		public GameObject battlePlay;
		public GameObject battleStart;
		public GameObject battleDefence;

		public GameObject map;
		public GameObject exitTown;

		[Flags]
		public enum View { NONE=0, MAIN=1, PLAY=2, START=4, DEFENCE=8, MAP=16, EXIT_TOWN=32 }
		private View _views = View.MAIN;
		private ChatOverlayState _chatOverlayState;

		public enum ChatOverlayState { UNSET, OPEN, CLOSED }

		private void Awake () {
			CanvasScaler scaler = GetComponent<CanvasScaler>();

			if (scaler != null) {
				scaler.referenceResolution = new Vector2(2560, 1440);
			}
		}

		public void Show (View viewsToShow) {
			_views = viewsToShow;

			// Each part is active exactly when its bit is set; for example, MAIN|MAP (17) shows
			// main and map and hides the rest.
			main.SetActive(((viewsToShow & View.MAIN) == View.MAIN));
			battlePlay.SetActive(((viewsToShow & View.PLAY) == View.PLAY));
			battleStart.SetActive(((viewsToShow & View.START) == View.START));
			battleDefence.SetActive(((viewsToShow & View.DEFENCE) == View.DEFENCE));
			map.SetActive(((viewsToShow & View.MAP) == View.MAP));
			exitTown.SetActive(((viewsToShow & View.EXIT_TOWN) == View.EXIT_TOWN));
			
			AdjustChatOverlay(viewsToShow);
		}

		private void AdjustChatOverlay (View viewsToShow) {
			// NONE leaves the chat overlay untouched, so HideAll keeps the remembered state for
			// the next Show.
			if (!Settings.CHAT_OVERLAY.IsEnabled() || viewsToShow == View.NONE) return;

			ChatOverlay chatOverlay = GameController.instance.chatOverlay;
			
			// Records whether chat was open before the first battle view, so the previous state
			// can be restored afterwards.
			if (_chatOverlayState == ChatOverlayState.UNSET) {
				_chatOverlayState = chatOverlay.IsOpen() ? ChatOverlayState.OPEN : ChatOverlayState.CLOSED;
			}

			if (((viewsToShow & View.START) == View.START) ||
			    ((viewsToShow & View.DEFENCE) == View.DEFENCE) ||
			    ((viewsToShow & View.PLAY) == View.PLAY)) {
				if (chatOverlay.IsOpen()) {
					chatOverlay.ToggleChat();
				}
			} else {
				// Reopens the chat only if it had been open before and is closed now, then forgets
				// the state so the next battle view records it afresh.
				if (!chatOverlay.IsOpen() && _chatOverlayState == ChatOverlayState.OPEN) {
					chatOverlay.ToggleChat();
				}
				_chatOverlayState = ChatOverlayState.UNSET;
			}
		}

		public void Hide (View viewsToHide) {
			// Clears the given bits from the current set; for example, hiding PLAY from MAIN|PLAY
			// leaves MAIN.
			Show(_views & ~viewsToHide);
		}

		public void HideAll () {
			Show(View.NONE);
		}

		public void ShowBuildingMenu (string type) {
			// Hides whatever Window.IsVisible reports before the menu opens.
			Window.Hide(Window.IsVisible());
			buildingMenu.Show(type);
		}

		public void HideBuildingMenu () {
			buildingMenu.Hide();
		}
		
		public void ShowDefense () {
			scene.transitions.Transitions.PanTo(new drataVio.town.TownController.BattleDefenseState());
		}
	}
}
