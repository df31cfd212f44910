/*
 * Switches two error panels on and off; the loading screen polls IsShowingError each frame to
 * blank its progress text while either panel is active.
 */
using UnityEngine;

namespace scene {

	public class ErrorController : MonoBehaviour {

		public GameObject networkNotReachable;
		public GameObject internalJson;

		public void ShowNetworkNotReachable() {
			networkNotReachable.SetActive(true);
		}

		public void ShowInternalJson() {
			internalJson.SetActive(true);
		}

		public void HideAllErrors() {
			networkNotReachable.SetActive(false);
			internalJson.SetActive(false);
		}

		public bool IsShowingError() {
			return networkNotReachable.activeSelf || internalJson.activeSelf;
		}
	}

}
