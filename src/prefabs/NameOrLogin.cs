using UnityEngine;
using UnityEngine.UI;
using drataVio;
using drataVio.core.actions;
using drataVio.models;
using drataVio.core;
using drataVio.models.profiles;
using scene.audio;
using scene.ui;

namespace prefabs
{
	/// <summary>
	/// First-run window for choosing a display name, or for switching to an existing account.
	/// </summary>
	public class NameOrLogin : FullscreenWindow
	{
		public InputField input;
		public GameObject usernameTakenError;
		public GameObject hintContainer;
		public Text hintText;
		public GameObject acceptTerms;

		void Awake()
		{
			input.keyboardType = TouchScreenKeyboardType.Default;
			input.inputType = InputField.InputType.AutoCorrect;
			input.shouldHideMobileInput = false;
		}

		void OnEnable()
		{
			// Paired with OnDisable, so a hidden window ignores user changes.
			User.Changed += OnUserChanged;
		}

		void OnDisable()
		{
			User.Changed -= OnUserChanged;
		}

		void OnUserChanged(object sender, ChangedArgs<User> e)
		{
			// A nameless user gets a suggested name built from the "soldier" text and the user ID,
			// in an empty field only, so a name being typed stays. Once the user has a name, the
			// window closes itself.
			if (string.IsNullOrEmpty(e.Now.name))
			{
				if (string.IsNullOrEmpty(input.text))
					input.text = Models.i18n.Get("soldier") + " " + Models.user.userID;
			}
			else
			{
				UiController.overlay.HideFullscreen();
			}
		}

		public void OnUsernameValueChanged()
		{
			// Any earlier "taken" error is cleared first. Only a trimmed value of 3 to 32
			// characters is checked with the server.
			usernameTakenError.SetActive(false);

			var value = this.input.text.Trim();
			if(value.CheckLength(User.USERNAME_MIN_LENGTH, User.USERNAME_MAX_LENGTH))
				new CheckNameExists(value).Run(r =>
				{
					if(r.nameExists)
					{
						usernameTakenError.SetActive(true);
						hintContainer.SetActive(true);
					}
				});
		}

		public void OnSubmitUsernameClick()
		{
			// Users who must accept terms see that panel first; accepting it submits the name.
			if (Models.user.mustAcceptTerms)
			{
				acceptTerms.SetActive(true);
			}
			else
			{
				SubmitUsername();
			}
		}

		public void OnAcceptTermsClick()
		{
			SubmitUsername();
		}

		public void OnViewTermsClick()
		{
			// A German locale gets the German page; every other language gets English.
			App.OpenExternalSite(App.Locale.TwoLetterISOLanguageName == "de" ? "terms_de" : "terms_en");
		}

		public void OnViewPrivacyClick()
		{
			App.OpenExternalSite(App.Locale.TwoLetterISOLanguageName == "de" ? "privacy_de" : "privacy_en");
		}

		private void SubmitUsername()
		{
			var username = input.text.Trim();
			// A name that fails the length check is dropped without feedback.
			if(!username.CheckLength(User.USERNAME_MIN_LENGTH, User.USERNAME_MAX_LENGTH))
				return;

			new ModifyUser("name", username).Run(a => {
				UiController.overlay.HideFullscreen();
			});
		}

		public void OnEndEdit()
		{
			// Ending the edit submits the name as the Submit button does, terms first, unless the
			// edit was canceled.
			if (!input.wasCanceled)
			{
				OnSubmitUsernameClick();
			}
		}

		public void OnLoginWithAccountClicked()
		{
			UiController.overlay.ShowFullscreen("loginWithCredentials");
		}
	}
}
