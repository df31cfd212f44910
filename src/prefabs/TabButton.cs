/*
 * Shows a tab's active state and passes clicks on to a PageCollection tab.
 */
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	[RequireComponent(typeof(CanvasGroup))]
	public class TabButton : MonoBehaviour {
		public Image icon;
		public Image background;
		public Color activeColor;
		public Color inactiveColor;

		private Sprite _enabled;
		private Sprite _disabled;

		public void SetData(Sprite enabled, Sprite disabled) {
			_enabled = enabled;
			_disabled = disabled;
		}

		/// <summary>
		/// Without a disabled sprite, the enabled icon stays and the state shows through background
		/// color and opacity: 1 when active, 0.6 when inactive. With a disabled sprite, only the
		/// icon sprite changes.
		/// </summary>
		public void SetActive(bool active) {
			if (_disabled == null) {
				icon.sprite = _enabled;
				background.color = active ? activeColor : inactiveColor;
				GetComponent<CanvasGroup>().alpha = active ? 1f : 0.6f;
			} else {
				icon.sprite = active ? _enabled : _disabled;
			}
		}

		public void RegisterTarget(PageCollection.Tab target) {
			// Each call adds one more listener, so calling this twice makes a single click notify
			// the tab twice.
			gameObject.GetComponent<Button>().onClick.AddListener(() => {
				target.OnTabClick();
			});
		}
	}
}
