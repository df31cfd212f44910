/*
 * Drives the player's town camera whenever it is not locked or animating. The scroll wheel zooms
 * by changing the field of view, a mouse drag moves the view so the ground under the cursor
 * follows the pointer, and the arrow keys nudge it. Every move goes through SetPositionClamped,
 * which projects the viewport corners onto the ground plane and pulls the camera back if the
 * visible area would leave the bounding box. The class also defines the fixed camera states for
 * the default town view and for battles, and raises an event with the camera when its ignored
 * layers change.
 */
using battle;
using drataVio.core;
using drataVio.models;
using scene;
using scene.ui;
using UnityEngine;

namespace drataVio.town {
	[RequireComponent(typeof(Camera))]
	public class TownCameraController : ACameraController {
		//	Consts:
		public const float MAX_FIELD_OF_VIEW = 10;
		public const float MIN_FIELD_OF_VIEW = 5;
		public const float ZOOM_SPEED = 10f;
		/// <summary>
		/// This is the offset added per frame for a held arrow key. The two axes are handled
		/// separately, so diagonals combine. On one axis, right wins over left and up wins over
		/// down.
		/// </summary>
		public const float CURSOR_SPEED = 0.05f;
		public const string IGNORE_DURING_VISIT_LAYER  = "ignoreDuringVisit";
		private const float MIN_X = -1.5f, MAX_X = 1;
		private const float MIN_Y = -0.3f, MAX_Y = 0.5f;

		//	Refs:
		public BoxCollider boundingBox;
		public UnityStandardAssets.ImageEffects.BloomOptimized bloomFilter;
		public UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration vignetteFilter;
		public delegate void OnCameraIgnoreLayerDelegate(Camera c);
		public event OnCameraIgnoreLayerDelegate OnCameraLayerChanged;


		//	Vars:
		private Vector2 _zoomStartTouchPoint0, _zoomStartTouchPoint1, _zoomCenter; 
		private Vector3 _startMovePosition;
		private Plane _cameraPlane;
		/// <summary>
		/// A horizontal plane through the world origin. Drag points, the clamp corners and the view
		/// center are all taken where camera rays meet it.
		/// </summary>
		private readonly Plane _groundPlane = new Plane(Vector3.up, Vector3.zero);


		//- Camera Values
		public static readonly CameraState STATE_DEFAULT = new CameraState(
			new Vector3(0,0,0), Quaternion.Euler(0.0f, 0.0f, 0.0f), 10, 1f);

		public static readonly CameraState STATE_BATTLE_DEFENSE = new CameraState(
			new Vector3(-26.7923f,17.29625f,157.7155f), Quaternion.Euler(20.8061f,13.5378f,-9.8901f), 30, 0.8f, true);

		public static readonly CameraState STATE_BATTLE_START = new CameraState(
			new Vector3(-18.86565f,21.31306f,179.5066f), Quaternion.Euler(55.9756f,-145.4544f,18.5175f), 45, 0.7f,  true);

		public static readonly CameraState STATE_BATTLE_MIDDLE = new CameraState(
			new Vector3(-25.40237f,20.09786f,176.5524f), Quaternion.Euler(51.262f, 163.3961f, -8.6543f), 30, 0.7f,  true);

		public static readonly CameraState STATE_BATTLE_END = new CameraState(
			new Vector3(-26.60258f,10.37532f,159.7727f), Quaternion.Euler(36.18052f, 90.62902f, 325.6661f), 45f, 0.7f,  true);




#region Initialization
		void Start () {
			var ray = camera.ViewportPointToRay(new Vector2(.5f, .5f));
			// The camera plane is fixed here, facing the view direction through the starting
			// position. Clamping later moves the camera back onto this plane.
			_cameraPlane = new Plane(ray.direction, transform.position); // -normal plane would also do here

			bloomFilter.enabled = vignetteFilter.enabled = true;
		}
#endregion

		protected override void OnLayerChanged() {
			if (OnCameraLayerChanged != null) OnCameraLayerChanged(camera);
		}




#region Update
		void Update () {
			// No user input is applied while the camera is locked or animating toward a state.
			if (IsLocked() || IsAnimating()) return;

			Vector3 posDelta = new Vector3();
			var orgFov = camera.fieldOfView;

			if (!Utilities.IsPointerOverUIObject()) {
				camera.fieldOfView = Mathf.Clamp(camera.fieldOfView - Input.GetAxis("Mouse ScrollWheel")*ZOOM_SPEED, MIN_FIELD_OF_VIEW, MAX_FIELD_OF_VIEW);
				Ray r;
				if (Input.GetMouseButtonDown(0)) {
					r = camera.ScreenPointToRay(Input.mousePosition);
					// Remembers the ground point under the cursor on press. While the button is
					// held, the camera shifts by the gap between that point and the current one,
					// so the ground appears to follow the cursor.
					_startMovePosition = _groundPlane.GetIntersection(r);
				} else if (Input.GetMouseButton(0)) {
					r = camera.ScreenPointToRay(Input.mousePosition);
					Vector3 currentMovePosition = _groundPlane.GetIntersection(r);
					SetPositionClamped(transform.position + _startMovePosition - currentMovePosition);
				}
			}

			if (Input.anyKey) {
				if (Input.GetKey(KeyCode.RightArrow))
					posDelta.x += CURSOR_SPEED;
				else if (Input.GetKey(KeyCode.LeftArrow))
					posDelta.x -= CURSOR_SPEED;
				
				if (Input.GetKey(KeyCode.UpArrow))
					posDelta.y += CURSOR_SPEED;
				else if (Input.GetKey(KeyCode.DownArrow))
					posDelta.y -= CURSOR_SPEED;
			}
			// A zoom change alone also re-runs the clamp, because widening the view can expose
			// ground outside the bounds even when the camera did not move.
			if (orgFov != camera.fieldOfView || posDelta != Vector3.zero) SetPositionClamped(transform.position + posDelta);
		}
		void SetPositionClamped(Vector3 pos) {
			// The position is applied first so that the corner rays below are cast from the new
			// spot.
			transform.position = pos;

			var p00 = _groundPlane.GetIntersection(camera.ViewportPointToRay(Vector2.zero));
			var p11 = _groundPlane.GetIntersection(camera.ViewportPointToRay(Vector2.one));
			var p01 = _groundPlane.GetIntersection(camera.ViewportPointToRay(Vector2.up));
			var p10 = _groundPlane.GetIntersection(camera.ViewportPointToRay(Vector2.right));
			var centerRay = camera.ViewportPointToRay(new Vector2(.5f, .5f));
			var center = _groundPlane.GetIntersection(centerRay);
			var bounds = boundingBox.bounds;

			bool clamped = false;
			// Each check uses the corner that reaches furthest toward that edge: bottom left for
			// low z, top left for low x, top right for high z and bottom right for high x. The
			// ground center is shifted by the overshoot. For example, p00.z of -12 against a
			// minimum of -10 moves the center z by +2.
			if (p00.z<bounds.min.z) {center.z -= p00.z - bounds.min.z; clamped = true;}
			if (p01.x<bounds.min.x) {center.x -= p01.x - bounds.min.x; clamped = true;}
			if (p11.z>bounds.max.z) {center.z -= p11.z - bounds.max.z; clamped = true;}
			if (p10.x>bounds.max.x) {center.x -= p10.x - bounds.max.x; clamped = true;}
			if (!clamped) {
				// When nothing overshoots, the new position stands and only local z is reset to 0.
				transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
				return;
			}

			// The corrected center is carried back to the camera by casting the center ray in
			// reverse, from the shifted ground point to the camera plane.
			centerRay.direction = -centerRay.direction;
			centerRay.origin = center;
			var centerOnCamera = _cameraPlane.GetIntersection(centerRay);
			transform.position = centerOnCamera;
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);

		}
#endregion
	}
}
