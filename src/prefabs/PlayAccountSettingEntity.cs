/*
 * Shows a play-platform account row and lets the user link it. On each user change, Refresh sets
 * the button colour and text from hasPlayAccount, then hides the headline and button. A click
 * links the account only if none is linked yet, a platform is available and that platform is
 * connected.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;
using prefabs;

namespace prefabs
{
	public class PlayAccountSettingEntity : MonoBehaviour 
	{
		public Color buttonColorOn;
		public Color buttonColorOff;

		public Image icon;
		public Sprite googlePlayIcon;
		public Sprite gameCenterIcon;

		public Text labelText;
		public Text buttonText;
		public Image buttonImage;

		public GameObject headline;
		public GameObject button;

		void OnEnable ()
		{
			User.Changed += OnUserChanged;
		}

		void OnDisable ()
		{
			User.Changed -= OnUserChanged;
		}

		void OnUserChanged (object sender, ChangedArgs<User> e)
		{
			Refresh();
		}

		void Refresh()
		{
			// Both objects are turned on, the button is updated, and then both are turned off. The
			// net result is hidden elements whose colour and text still match hasPlayAccount.
			headline.SetActive(true);

			button.SetActive(true);

			buttonImage.color = Models.user.hasPlayAccount ? buttonColorOn : buttonColorOff;
			buttonText.text = Models.user.hasPlayAccount ? Models.i18n.Get("connected") : Models.i18n.Get("connect");

			headline.SetActive(false);
			button.SetActive(false);
		}

		public void OnButtonClicked()
		{
			if (Models.user.hasPlayAccount)
				return;

			PlayPlatformHelper.PlayPlatform playPlatform = PlayPlatformHelper.GetPlayPlatform();
			// No play platform for this device means the click does nothing.
			if (playPlatform == null)
				return;

			// If the platform is not connected, the click does nothing.
			if (playPlatform.IsConnected())
			{
				playPlatform.LinkAccount();
			}
        }
	}
}
