/*
 * Tints its map region with the challenge colour on Awake and opens the fullscreen challenge
 * overlay when clicked.
 */
using UnityEngine;


namespace drataVio.map {
 
	public class ChallengeRegionController : MonoBehaviour {
		
		public Region region;
		
		private void Awake() {
			this.region.SetColor(MapColors.challengeRegion);
		}
		
		public void HandleClick() {
			scene.ui.UiController.overlay.ShowFullscreen("challenge");
		}
		
	}

}
