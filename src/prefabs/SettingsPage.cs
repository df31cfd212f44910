/*
 * Gives the settings page its localized title and hides the device manager each time the page is
 * enabled, so the device list starts closed.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using static drataVio.models.Constants;
using drataVio.models.types;
using drataVio.tutorial;
using prefabs;

namespace prefabs
{
	public class SettingsPage : Page
	{
		public DeviceManager deviceManager;
		public override string GetTitle()
		{
			return Models.i18n.Get ("settings");
		}

		void OnEnable()
		{
			deviceManager.SetActive(false); 
		}
	}
}
