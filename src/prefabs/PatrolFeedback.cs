/*
 * Popup reporting goods lost to a patrol. It plays the feedback sound when enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.serverEvent;
using drataVio.models;

namespace prefabs
{
	public class PatrolFeedback : AbstractFeedback
	{
		public Text text;

		void OnEnable()
		{
			scene.audio.Sound.FEEDBACK.Play();
		}

        public override AbstractFeedback InitFromEvent(IServerEvent e)
        {
            var transportPatrolEvent = e as TransportPatrolEvent;

            SetData(transportPatrolEvent.wareType, transportPatrolEvent.amount);

            return this;
		}

		public void SetData(string wareType, int amount)
		{
			// Two lookups are nested. The amount fills "num" in the ware-type text, for example
			// key "outpost.tradeWare.<wareType>". That text is bolded, colored red and put into
			// the "loss" placeholder of the patrol message.
			text.text = Models.i18n.Get("feedback.message.patrol", "loss", Models.i18n.Get("outpost.tradeWare."+wareType, "num", amount).Bold().Color("#C35F5F"));
			gameObject.SetActive(true);
		}
	}
}
