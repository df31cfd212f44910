/*
 * Shows a localized reset-account row whose texts refresh on Localization.Changed events, and asks
 * for confirmation before running ResetUser.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.models;
using drataVio.core.actions;

namespace prefabs
{
	public class ResetAccountSettingEntity : MonoBehaviour 
	{
		public Text labelText;
		public Text buttonText;
		public Image buttonImage;

		void OnEnable ()
		{
			Localization.Changed += OnLocalizationChanged;
		}

		void OnDisable ()
		{
			Localization.Changed -= OnLocalizationChanged; 
		}

		void OnLocalizationChanged (object sender, ChangedArgs<Localization> e)
		{
			Refresh();
		}

		void Refresh()
		{
			buttonText.text = Models.i18n.Get("reset");
			labelText.text = Models.i18n.Get("setting_reset");
		}


		public void OnButtonClicked()
		{
			// Confirming runs ResetUser, and the dialog slides out only once the reset reports
			// back. Cancel has no handler.
			Dialog.Show(Models.i18n.Get("resetAccountDialogTitle"), Models.i18n.Get("resetAccountDialogText"), Models.i18n.Get("resetAccount"), (dialog) => {
                new ResetUser().Run(r => {
                    dialog.SlideOut();
                });
            }, Models.i18n.Get("cancel"));
        }
	}
}
