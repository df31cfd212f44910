/*
 * Fills a feedback view for a sold decoration ware from a SoldDecorationWareEvent: the buyer's
 * image goes into the logo, and a localized message shows the bold buyer name and the translated
 * ware. The feedback sound plays on each enable.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.serverEvent;
using drataVio.models;
using drataVio.models.profiles;

namespace prefabs
{
	public class SoldDecorationWareFeedback : AbstractFeedback
	{
		public AvatarLogo buyerLogo;
		public Text text;

		void OnEnable()
		{
			scene.audio.Sound.FEEDBACK.Play();
		}

		public override AbstractFeedback InitFromEvent(IServerEvent e)
		{
			var soldEvent = e as SoldDecorationWareEvent;
			SetData(soldEvent.buyer, soldEvent.wareType);
			return this;
		}

		public void SetData(IUserProfile buyer, string wareType)
		{
			buyerLogo.SetData(buyer.image);
			text.text = Models.i18n.Get("feedback.message.soldDecorationWare",
				"name", buyer.name.Bold(),
				"ware", Models.i18n.Get("decoration.ware." + wareType));
		}
	}
}
