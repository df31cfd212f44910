/*
 * Hall-of-fame popup for a group. It shows the payout message and coin amount, turns on one
 * placement badge, and plays the victory sound when enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.models;

namespace prefabs
{
	public class GroupHofFeedback : AbstractFeedback
	{
		public Text message;
		public Text amount;
		public GameObject first;
		public GameObject second;
		public GameObject third;
		public GameObject topten;

		void OnEnable()
		{
			scene.audio.Sound.VICTORY.Play();
		}

        /// <summary>
        /// Expects a GroupHofEvent and passes its place, coins and message key to SetData.
        /// </summary>
        public override AbstractFeedback InitFromEvent(drataVio.core.serverEvent.IServerEvent e)
        {
            var groupHofEvent = e as drataVio.core.serverEvent.GroupHofEvent;

			SetData(groupHofEvent.place, groupHofEvent.coins, groupHofEvent.messageID);

			return this;
		}

		public void SetData(int place, int coins, string msg)
		{
			// The message key comes from the event, and the coin count fills its "coins"
			// placeholder.
			message.text = Models.i18n.Get(msg, "coins", coins);
			amount.text = coins.ToString("N0");
			// Places 1 to 3 get their own badge. Any other value, including 0, turns on the
			// top-ten badge.
			if(place == 1)
				first.SetActive(true);
			else if(place == 2)
				second.SetActive(true);
			else if(place == 3)
				third.SetActive(true);
			else
				topten.SetActive(true);
		}
	}
}
