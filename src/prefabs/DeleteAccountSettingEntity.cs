/*
 * Shows a localized delete-account row whose texts refresh on each Localization.Changed event, and
 * asks for confirmation before running DeleteUser.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.models;
using drataVio.core.actions;

namespace prefabs
{
    public class DeleteAccountSettingEntity : MonoBehaviour 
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

		/// <summary>
		/// The texts are only set here, so they are filled in once a Localization.Changed event
		/// arrives while the object is enabled.
		/// </summary>
		void Refresh()
		{
			buttonText.text = Models.i18n.Get("delete");
			labelText.text = Models.i18n.Get("setting_delete");
		}


		public void OnButtonClicked()
		{
			// Only the confirm button has a handler, which runs DeleteUser. Cancel gets no
			// callback.
			Dialog.Show(Models.i18n.Get("deleteAccountDialogTitle"), Models.i18n.Get("deleteAccountDialogText"), Models.i18n.Get("deleteAccount"), (dialog) => {
				new DeleteUser().Run();
			}, Models.i18n.Get("cancel"));
        }
	}
}
