/*
 * Holds references to the overlay windows and forwards show requests to them, playing the
 * window-open sound for the shop and build pages. Feedback events are registered once the UI
 * reports it is initialized, or immediately if that has already happened.
 */
using drataVio.models;
using drataVio.tutorial;
using prefabs;
using scene;
using scene.audio;
using scene.ui;
using UnityEngine;

namespace scene.ui {
	public class OverlayController : MonoBehaviour {
		public Dialog dialog;
		public Shop shop;
		public Build build;
		public FullscreenWindowController fullscreenWindow;
		public FeedbackController feedback;
		public SectorLiberation sectorLiberation;
		public prefabs.GroupWarResult groupWarResult;
		public prefabs.BattleReport battleReport;
		public PaymentPopup paymentPopup;

		private void Awake () {
			UiController.InitializedEvent += () => {
				feedback.RegisterEvents();
			};
		}

		public FeedbackController AddTutorialStep (ATutorialStep step) {
			return feedback.AddTutorialStep(step);
		}

		public void ShowShop (string pageTag) {
			Sound.WINDOW_OPEN.Play();
			
			shop.ShowPage(pageTag);
		}

		public void ShowBuild (string pageTag) {
			Sound.WINDOW_OPEN.Play();
			
			build.ShowPage(pageTag);
		}

		public void ShowCoinShop () {
			// Opens the coins page without the window-open sound and queues the shop tutorial
			// step.
			shop.ShowPage("shop_coins");
			feedback.AddTutorialStep(Tutorial.ShopStep()).Show();
		}

		/// <summary>
		/// T ties the init callback to the window type expected under the tag.
		/// </summary>
		public void ShowFullscreen<T> (string tag, FullscreenWindowController.FullscreenWindowInit<T> fullscreenWindowInit)
			where T : FullscreenWindow
		{
			fullscreenWindow.Show(tag, fullscreenWindowInit);
		}

		public void ShowFullscreen (string tag) {
			fullscreenWindow.Show(tag);
		}

		public void HideFullscreen () {
			fullscreenWindow.Hide();
		}
	}
}
