/*
 * Shows an unlocked unit: the unit type is looked up in Models.con.units, whose entry gives the
 * icon sprite and a bold title for the localized message; the feedback sound plays on enable.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.serverEvent;
using drataVio.models;

namespace prefabs
{
	public class UnlockUnitFeedback : AbstractFeedback
	{
		public Image unitIcon;
		public Text text;

		void OnEnable()
		{
			scene.audio.Sound.FEEDBACK.Play();
		}

		public override AbstractFeedback InitFromEvent(IServerEvent e)
		{
			SetData((e as UnlockUnitEvent).unitType);
			return this;
		}

		public void SetData(string unitType)
		{
			var unit = Models.con.units[unitType];
			unitIcon.sprite = unit.typeIcon;
			text.text = Models.i18n.Get("feedback.message.unlockUnit", "unit", unit.GetTitle().Bold());
		}
	}
}
