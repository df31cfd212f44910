/*
 * Popup for a newly offered quest. It shows its icon, title, description and reward, and plays the
 * new-message sound when enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.serverEvent;
using drataVio.models;
using static drataVio.models.Constants;
using static drataVio.models.User;
using scene;

namespace prefabs
{
	public class QuestFeedback : AbstractFeedback
	{
		public Image icon;
		public Text header;
		public Text description;
		public Text rewardText;
		public Text rewardSpacer;
		public Image rewardIcon;

		void OnEnable()
		{
			scene.audio.Sound.NEW_MESSAGE.Play();
		}

        public override AbstractFeedback InitFromEvent(IServerEvent e)
        {
            SetData((e as QuestEvent).quest);
            return this;
        }

		/// <summary>
		/// The quest's configuration supplies the icon, title, description and reward.
		/// </summary>
		public void SetData(UserQuest quest)
		{
			var con = quest.GetCon();

			con.GetIcon(s => icon.sprite = s);

			header.text = con.GetTitle(quest.level);
			description.text = con.GetDescription(quest.required);
			// An acvID of 0 means a coin reward, so the number and its spacer are turned on.
			// Otherwise the reward icon shows the linked achievement's icon.
			if (con.acvID == 0)
			{
				rewardText.text = con.GetReward(quest.level).ToString("N0");
				rewardText.gameObject.SetActive(true);
				rewardSpacer.gameObject.SetActive(true);
			}
			else 
			{
				drataVio.models.types.Achievement.GetAcvCon(con.acvID).GetIcon(sprite => rewardIcon.sprite = sprite);
			}

		}
	}
}
