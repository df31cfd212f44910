/*
 * Update-required window. Enabling it queues the defeat sound for UI initialisation; clicking
 * opens the game page and reloads the game.
 */
using UnityEngine;
using UnityEngine.UI;
using scene.ui;
using scene.audio;
using drataVio;

namespace prefabs
{
	public class UpdateWarning : FullscreenWindow {
		public Text warningTitle;

		private void OnEnable() {
			UiController.InitializedEvent += () => Sound.DEFEAT.Play();
		}
		public void OnClick() {
			App.OpenExternalSite("gamePage");
			scene.GameController.instance.Reload();
		}
	}
}
