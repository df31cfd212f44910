/*
 * The main controller that is required for each view.
 */

namespace scene {
	using UnityEngine;
	using RSG;

	/*
	 * A view consists of the view itself (i.e. the root game object which
	 * has this script attached) which can be activated/deactivated,
	 * and the camera. When activating a view via
	 *   GameController.NextView(transition, view)
	 * the transition will do the actual work of showing/hiding the
	 * view. One possibility is to switch views, e.g. by moving the
	 * camera, another one is by activating/deactivating UI overlays
	 * attached to the view.
	 *
	 */
	public abstract class AView : MonoBehaviour, IView {
		/// <summary>
		/// Set only after DoInit returns, so an exception inside DoInit leaves the view
		/// uninitialized and the next Init call runs it again.
		/// </summary>
		private bool _initialized;

		/// <summary>
		/// Idempotent: repeated calls after a successful init do nothing.
		/// </summary>
		public void Init() {
			if (!_initialized) {
				DoInit();
				_initialized = true;
			}
		}

		protected abstract void DoInit();

		public bool IsActive() {
			return gameObject.activeSelf;
		}

		public void SetActive(bool active) {
			gameObject.SetActive(active);
		}

		public abstract ACameraController GetCamera();
	}

	/*
	 * Class controlling the camera. Simply put, this one pans the camera
	 * from the current configuration to the desired one. When derived from,
	 * it is recommended to override the Awake function for setting the start
	 * configuration of the camera.
	 */
	public abstract class ACameraController : MonoBehaviour {

		public delegate void OnCameraReadyDelegate(Camera camera);

		/*
		 * Implementation of event-handler
		 */
		private OnCameraReadyDelegate _onCameraReady;
		/// <summary>
		/// A handler added while no pan is running is invoked at once with the current camera, so
		/// late subscribers are not left waiting for the next pan.
		/// </summary>
		public event OnCameraReadyDelegate OnCameraReady {
			add {
				_onCameraReady += value;
				if (!_animationRunning) {
					value(camera);
				}
			}
			remove {
				_onCameraReady -= value;
			}
		}

		// The camera
		public Camera camera;

		// A screen fader used during panning
		public ui.ScreenFader screenFader;

		// The current camera state can be used as origin of the next panning operation.
		private CameraState _currentState;
		private bool _animationRunning;
		// Counts the pans started; only the latest one drives the camera.
		private int _pans;

		public bool IsAnimating() {
			return _animationRunning;
		}

		public bool IsLocked() {
			return _currentState.locked;
		}

		/*
		 * Fading of the camera uses an overlay image (attached to
		 * this camera). It is faded IN/OUT via a timed animation.
		 */
		public IPromise FadeOut() {
			return screenFader.FadeOut();
		}

		public IPromise FadeIn() {
			return screenFader.FadeIn();
		}

		public IPromise FadeOutIn() {
			return FadeOut().Then(FadeIn);
		}

		// Initiate pan to given target-state
		public IPromise PanTo(CameraState target) {
			var promise = new Promise();
			StartCoroutine(DoPanTo(target, promise));
			return promise;
		}

		/*
		 * Panning controller. If this is the current view, the camera
		 * is adjusted in such a way that it corresponds with the
		 * target-state
		 */
		private System.Collections.IEnumerator DoPanTo(CameraState target, IPendingPromise promise) {
			_animationRunning = true;
			var pan = ++_pans;
			// The pan starts from the camera's live transform, not from the last target, so an
			// interrupted pan continues smoothly from where it stopped.
			var origin = new CameraState(camera, _currentState);
			var progress = 0.0f;
			while (true) {
				camera.transform.localRotation = Quaternion.Slerp(origin.rotation, target.rotation, progress);
				camera.transform.localPosition = Vector3.Lerp(origin.position, target.position, progress);
				camera.fieldOfView = Mathf.Lerp(origin.fieldOfView, target.fieldOfView, progress);
				// Checked after applying the interpolation, so the final frame is drawn exactly at
				// the target even when progress overshoots 1.
				if (progress >= 1.0f) {
					break;
				}
				yield return null;
				// A newer pan has taken the camera over: this one ends here and leaves it to that one.
				if (pan != _pans) {
					promise.Resolve();
					yield break;
				}
				// Speed comes from the origin state; with animationSpeed 2 a pan takes about half
				// a second, and a speed of zero never finishes or resolves the promise.
				progress += origin.animationSpeed * Time.deltaTime;
			}
			// The target becomes the current state only once the pan completes, and only then are
			// handlers notified and the promise resolved.
			_currentState = target;
			_animationRunning = false;
			if (_onCameraReady != null) {
				_onCameraReady(camera);
			}
			promise.Resolve();
		}

		// Set (i.e. no animation) new camera state, e.g. when switching views
		public void SetState(CameraState state) {
			camera.transform.localPosition = state.position;
			camera.transform.localRotation = state.rotation;
			camera.fieldOfView = state.fieldOfView;
			_currentState = state;
			if (_onCameraReady != null) {
				_onCameraReady(camera);
			}
		}

		public CameraState GetState() {
			return new CameraState(camera, _currentState);
		}


		// Ignore layers (not to be rendered) also possible via inspector
		public void IgnoreLayer(string layerToIgnore) {
			// The layer index is masked to 0..31 to fit the 32-bit culling mask; an unknown name
			// gives -1, which masks to 31.
			camera.cullingMask &= ~(1 << (LayerMask.NameToLayer(layerToIgnore) & 31));
			OnLayerChanged();
		}

		public void UnignoreLayer(string layerToShow) {
			camera.cullingMask |= 1 << (LayerMask.NameToLayer(layerToShow) & 31);
			OnLayerChanged();
		}

		protected virtual void OnLayerChanged() {}
	}

	/*
	 * Base class for all view-states. A view-state holds the information
	 * for deactivating the current view and how to restore the state later on.
	 */
	public abstract class AViewState : IViewState {
		protected readonly IView view;
		protected CameraState cameraState;
		private System.Action customEnterAction;
		public IViewState Updated { get; set; }

		protected AViewState(IView view, CameraState cameraState) {
			this.view = view;
			this.cameraState = cameraState;
		}

		public CameraState GetCameraState() {
			return cameraState;
		}

		public IView GetView() {
			return view;
		}

		public ACameraController GetViewCamera() {
			return view.GetCamera();
		}

		/// <summary>
		/// Captures the live camera state so that a later return to this view restores the camera
		/// as it was left.
		/// </summary>
		public virtual IViewState MakeSnapshot() {
			cameraState = GetViewCamera().GetState();
			return this;
		}

		public void SetEnterAction(System.Action enter) {
			customEnterAction = enter;
		}

		/// <summary>
		/// The view is activated before DoEnter so subclasses can rely on it being active; the
		/// custom enter action runs only once and is then cleared.
		/// </summary>
		public void OnEnter(IViewState origin) {
			view.SetActive(true);
			DoEnter(origin);
			if (customEnterAction != null) {
				customEnterAction();
				customEnterAction = null;
			}
		}

		/// <summary>
		/// The view stays active when the target shares it, so two states of the same view do not
		/// flicker off and on.
		/// </summary>
		public void OnLeave(IViewState target) {
			DoLeave(target);
			if (view != target.GetView()) {
				view.SetActive(false);
			}
		}

		protected abstract void DoEnter(IViewState origin);

		protected abstract void DoLeave(IViewState target);

		public override string ToString() {
			var t = GetType();
			var s = (t.IsNested ? t.DeclaringType.Name + "." : string.Empty) + t.Name;
			// A trailing asterisk marks a state that still has a pending enter action.
			return customEnterAction != null ? s + "*" : s;
		}
	}
}
