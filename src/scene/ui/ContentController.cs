/*
 * Sets the CanvasScaler reference resolution to 2560x1440 when a scaler is present, and forwards
 * window requests by content tag to the static Window.Show.
 */
using prefabs;
using UnityEngine;
using UnityEngine.UI;

namespace scene.ui {
	public class ContentController : MonoBehaviour {
		public Window window;

		private void Awake () {
			CanvasScaler scaler = GetComponent<CanvasScaler>();

			if (scaler != null) {
				scaler.referenceResolution = new Vector2(2560, 1440);
			}
		}

		public void ShowWindow (string contentTag) {
			Window.Show(contentTag);
		}
	}
}
