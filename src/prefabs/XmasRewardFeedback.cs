using UnityEngine;
using UnityEngine.UI;
using drataVio.core.serverEvent;
using drataVio.models;

namespace prefabs
{
	public class XmasRewardFeedback : AbstractFeedback
	{
		public Text text;

		void OnEnable()
		{
			scene.audio.Sound.VICTORY.Play();
		}

		public override AbstractFeedback InitFromEvent(IServerEvent e)
		{
			var xmasRewardEvent = e as XmasRewardEvent;
			SetData(xmasRewardEvent.eventType, xmasRewardEvent.clazz, xmasRewardEvent.type, xmasRewardEvent.num);
			return this;
		}

		/// <summary>
		/// The reward is named by its class and type, e.g. clazz "ware", type "gold", num 500.
		/// </summary>
		public void SetData(string eventType, string clazz, string type, int num)
		{
			var reward = Models.i18n.Get(clazz + "." + type, "num", num).Bold();
			text.text = Models.i18n.Get("feedback.message." + eventType, "reward", reward);
		}
	}
}
