using UnityEngine;
using UnityEngine.EventSystems;
using drataVio.core;

namespace drataVio.map {
	
	/// <summary>
	/// Pan, zoom and arrow-key control of the map camera, kept inside boundingBox; zoom is done by
	/// changing the field of view.
	/// </summary>
	public class MapCameraController : scene.ACameraController {
		
		public const float MAX_FIELD_OF_VIEW = 22f;
		public const float MIN_FIELD_OF_VIEW = 4f;
		public const float ZOOM_SPEED = 15f;
		public const float CURSOR_SPEED = 0.05f;
		
		
		/// <summary>
		/// Arguments follow the CameraState constructor; the third is the field of view for that
		/// view.
		/// </summary>
		public static readonly scene.CameraState STATE_DEFAULT = new scene.CameraState(new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0), 14, 1, false);
		public static readonly scene.CameraState STATE_GROUPWAR = new scene.CameraState(new Vector3(8.42781f, -1.596096f, 2.85404E-07f), Quaternion.Euler(0, 0, 0), 4, 1, false);
		/// <summary>
		/// Indexed by group-war sector number, so the order must match the sectors.
		/// </summary>
		public static readonly scene.CameraState[] VIEW_MAP_SECTORS = new scene.CameraState[] {
			new scene.CameraState(new Vector3(6.263719f, 2.437331f, -4.358289E-07f), Quaternion.Euler(0, 0, 0), 4, 1, false), // 0
			new scene.CameraState(new Vector3(4.419663f, 3.539623f, -6.32934E-07f), Quaternion.Euler(0, 0, 0), 6, 1, false), // 1
			new scene.CameraState(new Vector3(2.906816f, 3.669134f, -6.560924E-07f), Quaternion.Euler(0, 0, 0), 5, 1, false), // 2
			new scene.CameraState(new Vector3(1.860399f, 4.233732f, -7.570504E-07f), Quaternion.Euler(0, 0, 0), 5, 1, false), // 3
			new scene.CameraState(new Vector3(-0.2454517f, 3.634507f, -6.499005E-07f), Quaternion.Euler(0, 0, 0), 4, 1, false), // 4
			new scene.CameraState(new Vector3(-1.090408f, 1.846308f, -3.301456E-07f), Quaternion.Euler(0, 0, 0), 4, 1, false), // 5
			new scene.CameraState(new Vector3(-4.168700f, 2.341373f, -4.186700E-07f), Quaternion.Euler(0, 0, 0), 4.5f, 1, false), // 6 // Yaose
			new scene.CameraState(new Vector3(-2.781264f, 3.897071f, -6.968506E-07f), Quaternion.Euler(0, 0, 0), 4, 1, false), // 7 // Züch
			new scene.CameraState(new Vector3(-2.966398f, 5.871912f, -1.049980E-06f), Quaternion.Euler(0, 0, 0), 4, 1, false), // 8 // Lüber
			new scene.CameraState(new Vector3(3.907991f, 6.030953f, -1.078419E-06f), Quaternion.Euler(0, 0, 0), 4, 1, false), // 9 // Nidj
			new scene.CameraState(new Vector3(3.881808f, 7.322613f, -1.309385E-06f), Quaternion.Euler(0, 0, 0), 4.5f, 1, false), // 10 // Kash
			new scene.CameraState(new Vector3(1.621828f, 7.112649f, -1.271841E-06f), Quaternion.Euler(0, 0, 0), 4.5f, 1, false), // 11 // Donau
			new scene.CameraState(new Vector3(-0.8414895f, 6.683725f, -1.195143E-06f), Quaternion.Euler(0, 0, 0), 5.5f, 1, false), // 12 // Aszi
			new scene.CameraState(new Vector3(4.203537f, -1.048397f, 1.87468E-07f), Quaternion.Euler(0, 0, 0), 4, 1, false), // 13 // Hes
			new scene.CameraState(new Vector3(1.771622f, 1.244001f, -2.224448E-07f), Quaternion.Euler(0, 0, 0), 6.5f, 1, false), // 14 // Thürin
			new scene.CameraState(new Vector3(-1.553726f, -0.3866403f, 6.913671E-08f), Quaternion.Euler(0, 0, 0), 5.5f, 1, false), // 15 // Thies
			new scene.CameraState(new Vector3(-4.696838f, 0.02743948f, -4.906489E-09f), Quaternion.Euler(0, 0, 0), 5.5f, 1, false), // 16 // Vest
			new scene.CameraState(new Vector3(-1.717988f, -3.13991f, 5.614597E-07f), Quaternion.Euler(0, 0, 0), 5, 1, false), // 17 // Saaz
			new scene.CameraState(new Vector3(-0.3271798f, -2.751332f, 4.919765E-07f), Quaternion.Euler(0, 0, 0), 4.5f, 1, false), // 18 // Franz
			new scene.CameraState(new Vector3(1.908828f, -2.912402f, 5.207780E-07f), Quaternion.Euler(0, 0, 0), 4, 1, false), // 19 // Mök
			new scene.CameraState(new Vector3(4.240508f, -3.65533f, 6.536239E-07f), Quaternion.Euler(0, 0, 0), 4, 1, false), // 20 // HH
			new scene.CameraState(new Vector3(1.921629f, -5.703127f, 1.019799E-06f), Quaternion.Euler(0, 0, 0), 4.5f, 1, false) // 21 // Pom
		};
	
		
		/// <summary>
		/// Raised from Update once per frame in which the field of view changed, passing the
		/// camera.
		/// </summary>
		public delegate void OnFovChangeDelegate(Camera camera);
		public static event OnFovChangeDelegate OnFovChange;
		
		
		public MapController map;
		public Transform satellite;
		public BoxCollider boundingBox;

		private Vector2 _moveStartPoint;
		private Vector2 _startTouchPoint0;
		private Vector2 _startTouchPoint1;
		private Vector3 _moveStartPosition;
		private Vector2 _zoomCenter;
		private float _clampFieldOfView;
		private Vector3 _clampMinPos;
		private Vector3 _clampMaxPos;
		private float _fov;

		private readonly Plane _moveGroundPlane = new Plane(Vector3.up, Vector3.zero);

		
		/// <summary>
		/// The change is raised before the lock check, so listeners also follow animated zooms.
		/// </summary>
		private void Update() {
			if (this._fov != this.camera.fieldOfView) {
				if (OnFovChange != null) {
					OnFovChange(this.camera);
				}
				// _fov stays the value before this frame's input, which lets the check below spot
				// a zoom made in this frame.
				this._fov = this.camera.fieldOfView;
			}
			
			if (this.IsLocked() || this.IsAnimating()) {
				return;
			}
			
			var direction = new Vector3();
			
			// Input over UI elements is ignored, so scrolling a panel never zooms the map.
			if (!core.Utilities.IsPointerOverUIObject()) {
				this.camera.fieldOfView = Mathf.Clamp(this.camera.fieldOfView - Input.GetAxis("Mouse ScrollWheel") * MapCameraController.ZOOM_SPEED, MapCameraController.MIN_FIELD_OF_VIEW, MapCameraController.MAX_FIELD_OF_VIEW);
				
				if (Input.GetMouseButtonDown(0)) {
					this._moveStartPoint = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
					// The ground point under the press is kept so the same map point stays under
					// the pointer while dragging.
					this._moveStartPosition = this._moveGroundPlane.GetIntersection(this.camera.ScreenPointToRay(Input.mousePosition));
				} else if (Input.GetMouseButton(0)) {
					var intersection = this._moveGroundPlane.GetIntersection(this.camera.ScreenPointToRay(Input.mousePosition));
					SetPositionClamped(this.transform.position + this._moveStartPosition - intersection);
				} else if (Input.GetMouseButtonUp(0) && EventSystem.current.currentSelectedGameObject == false && Vector2.Distance(this._moveStartPoint, new Vector2(Input.mousePosition.x, Input.mousePosition.y)) < 3) {
					this.map.ProcessTouch(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
				}
			}
			
			if (Input.anyKey) {
				if (Input.GetKey(KeyCode.RightArrow)) {
					direction.x += CURSOR_SPEED;
				} else if (Input.GetKey(KeyCode.LeftArrow)) {
					direction.x -= CURSOR_SPEED;
				}
				
				if (Input.GetKey(KeyCode.UpArrow)) {
					direction.z += CURSOR_SPEED;
				} else if (Input.GetKey(KeyCode.DownArrow)) {
					direction.z -= CURSOR_SPEED;
				}
			}
			
			// After a zoom the position is clamped again, because the allowed area shrinks or
			// grows with the field of view.
			if (_fov != this.camera.fieldOfView || direction != Vector3.zero) {
				SetPositionClamped(this.transform.position + direction);
			}
		}
		
		/// <summary>
		/// The bounds are recomputed only when the field of view changes; all three axes are
		/// clamped.
		/// </summary>
		private void SetPositionClamped(Vector3 pos) {
			// compute constraints
			if (_clampFieldOfView != camera.fieldOfView) {
				_clampFieldOfView = camera.fieldOfView;
				
				var n = new Vector3(0, 1, 0);          // Direction of the normal of the plane, here it is straight up (Y axis)
				var p = this.transform.position;           // Position of the plane, here it is the elevation of our terrain
				
				var plane = new Plane(n, p);       // The plane the ray will intersect
				
				float hit;                       // Distance from the ray origin to the intersection with the plane (projected along the ray)
				
				// Clamping X-Z
				// origin : bottom-left (in screen coordinate system)
				var ray1 = this.camera.ViewportPointToRay(Vector2.zero);   // Get the bottom-left corner of the screen
				// Casting from the box corners back along the corner rays finds where the camera
				// must stop so the screen edge meets the map edge.
				ray1.origin = this.boundingBox.bounds.min;          // Ray should originate from the bottom corner point of the map object
				ray1.direction = -ray1.direction;               // Ray should be casted upwards, so that the ray will go from the bottom corner straight upwards depending on the FOV
				
				if (plane.Raycast(ray1, out hit)) {              // Raycast with the plane
					this._clampMinPos = ray1.GetPoint(hit);     // Get a 3D-point at the intersection
				}
				
				// origin : top-right
				var ray2 = this.camera.ViewportPointToRay(Vector2.one);    // Get the top-right corner of the screen
				ray2.origin = this.boundingBox.bounds.max;          // Ray should originate from the top corner point of the map object
				ray2.direction = -ray2.direction;               // Ray should be casted upwards, so that the ray will go from the bottom corner straight upwards depending on the FOV
				
				if (plane.Raycast(ray2, out hit)) {              // Raycast with the plane
					this._clampMaxPos = ray2.GetPoint(hit);     // Get a 3D-point at the intersection
				}
			}
			
			this.transform.position = new Vector3(
				Mathf.Clamp(pos.x, _clampMinPos.x, _clampMaxPos.x),
				Mathf.Clamp(pos.y, _clampMinPos.y, _clampMaxPos.y),
				Mathf.Clamp(pos.z, _clampMinPos.z, _clampMaxPos.z)
			);
		}
		
	}
}
