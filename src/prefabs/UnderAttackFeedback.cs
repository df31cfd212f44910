using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.serverEvent;
using drataVio.models;

namespace prefabs
{
	public class UnderAttackFeedback : AbstractFeedback
	{
		public Text text;

		void OnEnable()
		{
			scene.audio.Sound.FEEDBACK.Play();
		}

		public override AbstractFeedback InitFromEvent(IServerEvent e)
		{
			SetData((e as BattleStartEvent).battleStart);
			return this;
		}

		/// <summary>
		/// The time left is taken when the popup is queued, not when it is shown.
		/// </summary>
		public void SetData(BattleStartEvent.BattleStart battleStart)
		{
			var remaining = Utilities.FormatTime((battleStart.dtEnd - drataVio.App.ServerNow).TotalSeconds);
			text.text = Models.i18n.Get("feedback.message.underAttack", "time", remaining.Bold());
		}
	}
}
