/*
 * Popup for a new daily quest. It shows the quest's icon, title, description, reward and time
 * remaining, and plays the new-message sound when enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio;
using drataVio.core;
using drataVio.core.serverEvent;
using drataVio.models;
using static drataVio.models.Constants;
using static drataVio.models.User;
using scene;

namespace prefabs
{
	public class QuestDailyFeedback : AbstractFeedback
	{
		public Image icon;
        public Text iconTimerText;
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
            // Expects a QuestDailyEvent and shows its quest.
            SetData((e as QuestDailyEvent).quest);
            return this;
        }

		public void SetData(UserQuest quest)
		{
			var con = quest.GetCon();

			// The icon arrives through a callback that sets the sprite.
			con.GetIcon(s => icon.sprite = s);

			// The quest title for its level is put into the "newQuest_name" text.
			header.text = Models.i18n.Get("newQuest_name", "name", con.GetTitle(quest.level));
			description.text = con.GetDescription(quest.required);
            // Remaining time is dtEnd minus the server's current time. dtEnd is nullable, and
            // Value requires it to be set.
            iconTimerText.text = Utilities.FormatTime(quest.dtEnd.Value - App.ServerNow);
			rewardText.text = con.GetReward(quest.level).ToString("N0");
		}
	}
}
