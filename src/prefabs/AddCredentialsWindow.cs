using drataVio.core.actions;
using drataVio.models;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	/// <summary>
	/// Connects the account with an email (tag "addCredentials"): with a password it creates the
	/// web account's credentials at once, without one the server mails how to set them.
	/// </summary>
	public class AddCredentialsWindow : FullscreenWindow
	{
		public InputField emailInput;
		public InputField passwordInput;
		public Button submitButton;

		private void Awake()
		{
			emailInput.keyboardType = TouchScreenKeyboardType.EmailAddress;
			emailInput.shouldHideMobileInput = false;
			passwordInput.shouldHideMobileInput = false;
		}

		private void OnEnable()
		{
			emailInput.text = Models.user.email ?? string.Empty;
			passwordInput.text = string.Empty;
		}

		/// <summary>
		/// An empty email sends nothing.
		/// </summary>
		public void OnSubmitClicked()
		{
			var email = emailInput.text.Trim();
			if (email.Length == 0)
				return;
			if (passwordInput.text.Length == 0)
				new AddCredentials(email).SetButton(submitButton).Run(r => UiController.overlay.HideFullscreen());
			else
				new CreateCredentials(email, passwordInput.text).SetButton(submitButton).Run(r => UiController.overlay.HideFullscreen());
		}

		public void OnCloseClicked()
		{
			UiController.overlay.HideFullscreen();
		}
	}
}
