using UnityEngine;
using UnityEngine.UI;
using drataVio.core.serverEvent;
using drataVio.models;

namespace prefabs
{
	/// <summary>
	/// The player's hall-of-fame place, shown like GroupHofFeedback; plays the victory sound each
	/// time the popup is enabled.
	/// </summary>
	public class UserHofFeedback : AbstractFeedback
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

		public override AbstractFeedback InitFromEvent(IServerEvent e)
		{
			var userHofEvent = e as UserHofEvent;
			SetData(userHofEvent.place, userHofEvent.coins, userHofEvent.messageID);
			return this;
		}

		/// <summary>
		/// Places 1 to 3 get their own badge; any other place shows the top-ten badge.
		/// </summary>
		public void SetData(int place, int coins, string msg)
		{
			message.text = Models.i18n.Get(msg, "coins", coins);
			amount.text = coins.ToString("N0");
			first.SetActive(place == 1);
			second.SetActive(place == 2);
			third.SetActive(place == 3);
			topten.SetActive(place < 1 || place > 3);
		}
	}
}
