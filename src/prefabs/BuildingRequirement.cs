/*
 * Shows a building requirement: the building's transparent icon, its localized name from
 * building.<type>.name, and the localized word for level followed by the number.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.models;

namespace prefabs {
	public class BuildingRequirement : ARequirement {
		public Image _icon;
		public Text _textRequirement;
		public Text _textLevel;

		public override void SetData(string type, int level) {
			_icon.sprite = Models.con.buildings[type].iconTransparent;
			_textRequirement.text = Models.i18n.Get(string.Format("building.{0}.name", type));
			_textLevel.text = string.Format("{0} {1}", Models.i18n.Get("level"), level.ToString());
		}
	}
}
