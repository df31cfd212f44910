/*
 * Turns this object to face the main camera's forward direction, recomputing only on frames where
 * the camera has moved.
 */
using UnityEngine;

public class FaceToMainCam : MonoBehaviour
{

	private Vector3 lastCamPos;

	private void Update ()
	{
		var camT = Camera.main.transform;
		if (lastCamPos == camT.position) {
			return;	
		}

		transform.rotation = Quaternion.LookRotation (camT.forward);
		lastCamPos = camT.position;
	}
}
