/*
 * Popup reporting goods lost to a razzia. It plays the feedback sound when enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.serverEvent;
using drataVio.models;

namespace prefabs
{
	public class RazziaFeedback : AbstractFeedback
	{
		public Text text;

		void OnEnable()
		{
			scene.audio.Sound.FEEDBACK.Play();
		}

        public override AbstractFeedback InitFromEvent(IServerEvent e)
        {
            var transportRazziaEvent = e as TransportRazziaEvent;

            SetData(transportRazziaEvent.wareType, transportRazziaEvent.amount);

            return this;
		}

		public void SetData(string wareType, int amount)
		{
			// Two lookups are nested. The amount fills "num" in the ware-type text, which is then
			// bolded, colored red and put into the "loss" placeholder of the razzia message.
			text.text = Models.i18n.Get("feedback.message.razzia", "loss", Models.i18n.Get("outpost.tradeWare."+wareType, "num", amount).Bold().Color("#C35F5F"));
			gameObject.SetActive(true);
		}
	}
}
