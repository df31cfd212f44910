using UnityEngine;

namespace drataVio.map {

	public class InterfaceRotator : UnityEngine.MonoBehaviour {
		
		private void OnEnable() {
			MapCameraController.OnFovChange += OnCameraFovChange;
		}
		
		private void OnDisable() {
			MapCameraController.OnFovChange -= OnCameraFovChange;
		}
		
		/// <summary>
		/// Uses the map's field of view range, 4 to 22: ratioUp is 0 when fully zoomed in and 1
		/// when fully zoomed out.
		/// </summary>
		private void OnCameraFovChange(Camera camera) {
			float ratioUp = (camera.fieldOfView - MapCameraController.MIN_FIELD_OF_VIEW) / (MapCameraController.MAX_FIELD_OF_VIEW - MapCameraController.MIN_FIELD_OF_VIEW);

			//	FOV marche à l'envers, donc on mixe un sens avec l'autre,
			//	puis on force le décallage de +180° malgrès la limite à [-180°, 180°]
			this.transform.localRotation = Quaternion.Euler(
				1 + (1 - 180 * ratioUp),
				180, 0
			);
		}
	}
}
