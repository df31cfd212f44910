/*
 * Shows a group's logo through a child SimpleLogo and can link it to the group's profile. Awake
 * requires a button, scales the logo to fill this transform and applies the shared highlight and
 * press colors. With profileLink true, the button plays a sound and opens the profile, tinting the
 * logo background. Otherwise the button is turned off and has no transition.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using drataVio.core;
using drataVio.models.profiles;
using scene;
using scene.audio;
using scene.ui;

namespace prefabs {
	public class GroupLogo : MonoBehaviour {
		public SimpleLogo simpleLogo;
		public Button button;

		private bool _profileLink = true;

		private void Awake() {
			if (!button) {
				throw new System.InvalidOperationException("no button for GroupLogo = " + gameObject.GetPath());
			}
			Logo.ScaleToParent(transform, simpleLogo.transform);
			var colors = button.colors;
			colors.highlightedColor = UiController.HIGHLIGHTED_COLOR;
			colors.pressedColor = UiController.PRESSED_COLOR;
			button.colors = colors;
		}

		public void SetData(IGroupProfile profile, bool profileLink = true) {
			button.onClick.RemoveAllListeners();
			_profileLink = profileLink;
			simpleLogo.SetData(profile.image);
			button.onClick.RemoveAllListeners();
			if (_profileLink) {
				button.onClick.AddListener(() => {
					Sound.WINDOW_OPEN.Play();
					GroupHelpers.DisplayProfile(profile);
				});

				button.interactable = true;
				button.transition = Selectable.Transition.ColorTint;
				button.targetGraphic = simpleLogo.backgroundImage;
			} else {
				button.interactable = false;
				button.transition = Selectable.Transition.None;
			}
		}
	}
}
