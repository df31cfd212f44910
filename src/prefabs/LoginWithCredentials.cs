/*
 * Login window for an existing account. A device PIN is requested for the typed username or email
 * only when it has at least MIN_LENGTH characters, and the PIN-entry window opens once the request
 * completes. The PIN window can also be opened directly. A non-empty Facebook access token adds
 * the device through that account. The "or" divider and social login are hidden on wake, and
 * closing returns to the name-or-login window.
 */
using drataVio;
using drataVio.core.actions;
using drataVio.models;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class LoginWithCredentials : FullscreenWindow
	{
		private const int MIN_LENGTH = 5;

		public InputField usernameOrEmailInput;
		public GameObject orContainer;
		public GameObject socialLogin;

		private void Awake()
		{
			usernameOrEmailInput.keyboardType = TouchScreenKeyboardType.Default;
			usernameOrEmailInput.inputType = InputField.InputType.AutoCorrect;
			usernameOrEmailInput.shouldHideMobileInput = false;

			orContainer.SetActive(false);
			socialLogin.SetActive(false);
		}

		public void OnUsernameOrEmailValueChanged()
		{
			// Input shorter than MIN_LENGTH turns the field red, longer input white again.
			if(usernameOrEmailInput.text.Length < MIN_LENGTH)
				usernameOrEmailInput.GetComponent<Image>().color = Color.red;
			else
				usernameOrEmailInput.GetComponent<Image>().color = Color.white;
		}

		public void OnSendDevicePinClicked()
		{
			if(usernameOrEmailInput.text.Length >= MIN_LENGTH)
				new SendDevicePin(usernameOrEmailInput.text).Run(a => UiController.overlay.ShowFullscreen("enterPin"));
		}

		public void OnEnterPinClicked()
		{
			UiController.overlay.ShowFullscreen("enterPin");
		}

		public void OnFacebookLoginClicked()
		{
			App.instance.facebook.GetAccessToken().Then(accessToken =>
			{
				if (!string.IsNullOrEmpty(accessToken))
					new AddDeviceWithFacebook(accessToken).Run();
			}).Done();
		}

		public void OnCloseClicked()
		{
			UiController.overlay.ShowFullscreen("nameOrLogin");
		}
	}
}
