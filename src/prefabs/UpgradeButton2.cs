/*
 * Styles an upgrade button. It exposes the button's interactable flag and label, and switches
 * between two fixed background colors; the coin icon shows only in the COINS style.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using drataVio.models;
using static drataVio.models.Constants;
using scene.audio;

namespace prefabs {
	public class UpgradeButton2 : MonoBehaviour {
		public enum Style {
			DEFAULT,
			COINS,
		}

		public Button button;
		public Image image;
		public Text label;
		public Image coins;

		public bool interactable {
			get {
				return button.interactable;
			}
			set {
				button.interactable = value;
			}
		}

		public void SetLabel(string labelText) {
			if (labelText != label.text) {
				label.text = labelText;
			}
		}

		private static readonly Color _defaultColor = new Color32(0x00, 0xAA, 0x3D, 255);
		private static readonly Color _coinColor = new Color32(0xDE, 0x88, 0x00, 255);

		public void SetStyle(Style style) {
			// Any style other than DEFAULT gets the coin color. The color and the coin icon are
			// written only when they differ from their current state.
			var color = style == Style.DEFAULT ? _defaultColor : _coinColor;
			if (color != image.color) {
				image.color = color;
			}
			var active = style == Style.COINS;
			if (active != coins.gameObject.activeSelf) {
				coins.gameObject.SetActive(active);
			}
		}
	}
}
