/*
 * Shows a user's avatar through a child AvatarLogo and can link it to the user's profile. Awake
 * requires a button, scales the avatar to fill this transform and applies the shared highlight and
 * press colors. SetData loads the avatar from the profile's image string. With profileLink true,
 * the button plays a sound and opens the profile, tinting the avatar frame. Otherwise the button
 * is turned off and has no transition.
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
	public class UserLogo : MonoBehaviour {
		public AvatarLogo avatarLogo;
		public Button button;

		private bool _profileLink = true;

		private void Awake() {
			if (!button) {
				throw new System.InvalidOperationException("no button for UserLogo = " + gameObject.GetPath());
			}
			Logo.ScaleToParent(transform, avatarLogo.transform);
			var colors = button.colors;
			colors.highlightedColor = UiController.HIGHLIGHTED_COLOR;
			colors.pressedColor = UiController.PRESSED_COLOR;
			button.colors = colors;
		}

		public void SetData(IUserProfile profile, bool profileLink = true) {
			_profileLink = profileLink;
			avatarLogo.SetData(profile.image);
			button.onClick.RemoveAllListeners();
			if (_profileLink) {
				button.onClick.AddListener(() => {
					Sound.WINDOW_OPEN.Play();
					UserHelpers.DisplayProfile(profile);
				});

				button.interactable = true;
				button.transition = Selectable.Transition.ColorTint;
				button.targetGraphic = avatarLogo.frame;
			} else {
				button.interactable = false;
				button.transition = Selectable.Transition.None;
			}
		}
	}
}
