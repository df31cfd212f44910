/*
 * Binds a toggle row to the setting named by settingName. OnEnable looks the setting up and
 * subscribes to its changes and to language changes, both of which run Refresh. Refresh shows on
 * or off with colour and text and sets the label.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;
using prefabs;

namespace prefabs
{
	public class SettingsEntity : MonoBehaviour 
	{
		public Color buttonColorOn;
		public Color buttonColorOff;

		public string settingName;

		public Text labelText;
		public Text buttonText;
		public Image buttonImage;

		Settings _setting;

		void OnEnable ()
		{
			// The lookup happens on every enable, so settingName must already be set when the
			// object becomes active.
			_setting = Settings.instance[settingName];
			_setting.Changed += OnSettingChanged;
			
			Localization.Changed += OnLocalizationChanged;
		}

		void OnDisable ()
		{
			_setting.Changed -= OnSettingChanged;
			Localization.Changed -= OnLocalizationChanged; 
		}

		void OnLocalizationChanged (object sender, ChangedArgs<Localization> e)
		{
			Refresh();
		}

		void OnSettingChanged (bool isEnabled)
		{
			Refresh();
		}

		virtual protected void Refresh()
		{
			bool isOn = _setting.IsEnabled();
			buttonImage.color = isOn ? buttonColorOn : buttonColorOff;
			buttonText.text = isOn ? Models.i18n.Get("on") : Models.i18n.Get("off");
			// The label key is built from the setting name. For example, "sound" gives
			// "setting_sound".
			labelText.text = Models.i18n.Get("setting_" + settingName);
		}


		public void OnButtonClicked()
		{
			// The view is not redrawn here. It updates when the setting's Changed event runs
			// Refresh.
			_setting.ToogleValue();
		}
	}
}
