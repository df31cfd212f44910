using drataVio.core.actions;
using drataVio.models;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	/// <summary>
	/// Entry of the device pin sent by mail (tag "enterPin"); a right pin adds this device to the
	/// account.
	/// </summary>
	public class EnterPin : FullscreenWindow
	{
		public InputField pinInput;
		public Button submitButton;

		private void Awake()
		{
			pinInput.keyboardType = TouchScreenKeyboardType.NumberPad;
			pinInput.shouldHideMobileInput = false;
		}

		private void OnEnable()
		{
			pinInput.text = string.Empty;
		}

		/// <summary>
		/// An empty pin sends nothing. The server answers a right pin with the account's models,
		/// so the window only has to close.
		/// </summary>
		public void OnSubmitClicked()
		{
			var pin = pinInput.text.Trim();
			if (pin.Length == 0)
				return;
			new AddDeviceWithPin(pin).SetButton(submitButton).Run(r => UiController.overlay.HideFullscreen());
		}

		public void OnCloseClicked()
		{
			// Without a name the game cannot go on, so the first-run window comes back.
			if (string.IsNullOrEmpty(Models.user.name))
				UiController.overlay.ShowFullscreen("nameOrLogin");
			else
				UiController.overlay.HideFullscreen();
		}
	}
}
