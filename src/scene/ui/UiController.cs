/*
 * Exposes the scene's HUD, overlay and content controllers statically and signals UI readiness on
 * the first user change. Handlers added to InitializedEvent before then run once when that change
 * arrives and are then dropped. Handlers added afterwards run immediately and are never stored.
 */
using drataVio;
using drataVio.models;
using scene.ui;
using UnityEngine;

namespace scene.ui {
	public class UiController : MonoBehaviour {
		public static readonly Color HIGHLIGHTED_COLOR = new Color32(135, 135, 135, 0xff);
		public static readonly Color PRESSED_COLOR = new Color32(47, 46, 44, 0xff);

		private static UiController instance;
		private static bool _isInitialized;

		public HeadUpDisplayController _headUpDisplay;
		public OverlayController _overlay;
		public ContentController _content;

		private void Awake () {
			instance = this;
		}
		
		/// <summary>
		/// The custom accessors either invoke or queue a handler on add; remove affects only queued
		/// handlers.
		/// </summary>
		public static event InitializedDelegate InitializedEvent {
			add {
				if (_isInitialized) {
					value();
				} else {
					_initialized += value;
				}
			}
			remove {
				_initialized -= value;
			}
		}
		
		public delegate void InitializedDelegate ();

		public static HeadUpDisplayController headUpDisplay {
			// These accessors return null until an Awake has set the static instance.
			get { return instance != null ? instance._headUpDisplay : null; }
		}

		public static OverlayController overlay {
			get { return instance != null ? instance._overlay : null; }
		}

		public static ContentController content {
			get { return instance != null ? instance._content : null; }
		}

		private static InitializedDelegate _initialized;

		private void Start () {
			ChangeEventSource<User>.Changed += OnUserChanged;
		}

		private void OnUserChanged (object sender, ChangedArgs<User> e) {
			// Unsubscribes at once, so only the first user change triggers initialization.
			ChangeEventSource<User>.Changed -= OnUserChanged;

			_isInitialized = true;

			if (_initialized != null) {
				_initialized();
				_initialized = null;
			}
		}

		/// <summary>
		/// Drops queued handlers; _isInitialized stays true, so handlers added later still run
		/// immediately.
		/// </summary>
		private void OnDestroy () {
			ChangeEventSource<User>.Changed -= OnUserChanged;
			_initialized = null;
		}
	}
}
