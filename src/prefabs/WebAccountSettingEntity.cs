/*
 * Shows the web-account row. The label is set on localization changes, and the button colour and
 * text follow the new user's hasEmail on each user change. A click opens the fullscreen
 * "addCredentials" overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.actions;
using drataVio.models;
using scene.ui;
using prefabs;

namespace prefabs
{
	public class WebAccountSettingEntity : MonoBehaviour
	{
		public Color buttonColorOn;
		public Color buttonColorOff;
		public Text labelText;
		public Text buttonText;
		public Image buttonImage;

		void OnEnable ()
		{
			User.Changed += OnUserChanged;

			Localization.Changed += OnLocalizationChanged;
		}

		void OnDisable ()
		{
			User.Changed -= OnUserChanged;

			Localization.Changed -= OnLocalizationChanged;
		}

		private void OnLocalizationChanged(object sender, ChangedArgs<Localization> e)
		{
			// The label is only written when a Localization.Changed event arrives while the row is
			// enabled.
			labelText.text = Models.i18n.Get("setting_webAccount");
		}

		void OnUserChanged (object sender, ChangedArgs<User> args)
		{
			// The new user value comes from the event arguments, not from Models.user.
			var user = args.Now;

			buttonImage.color = user.hasEmail ? buttonColorOn : buttonColorOff;
			buttonText.text = user.hasEmail ? Models.i18n.Get("connected") : Models.i18n.Get("connect");
		}

		public void OnButtonClicked()
		{
			UiController.overlay.ShowFullscreen("addCredentials");
		}
	}
}
