/*
 * Fills an achievement popup from an AchievementEvent and plays the feedback sound each time it is
 * enabled. Reward, score text and score are looked up with the zero-based index stage - 1. The
 * title suffix and the description use the stage itself. The coin text and icon hide when the
 * reward is zero or less, and the points hide when the score is zero or less.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.serverEvent;
using drataVio.models;
using drataVio.models.types;
using scene;
using scene.audio;

namespace prefabs
{
	public class AchievementFeedback : AbstractFeedback
	{
		public Image icon;
		public Text header;
		public Text description;
		public Text coins;
		public Text points;
		public Image coinsIcon;

		void OnEnable()
		{
			Sound.FEEDBACK.Play();
		}

		public override AbstractFeedback InitFromEvent(IServerEvent e)
		{
			this.SetData((e as AchievementEvent).achievement);
			return this;
		}
		
		public void SetData(Achievement acv)
		{
			drataVio.models.Constants.Achievement conAchievement = acv.GetCon();
			int coinReward = conAchievement.GetReward(acv.stage - 1);
			string scoreText = conAchievement.GetScoreText(acv.stage - 1);

			conAchievement.GetIcon((Sprite sprite) =>
				{
					this.icon.sprite = sprite;
				});
			
			this.header.text = conAchievement.GetTitle() + " (" + acv.stage + ")";
			this.description.text = conAchievement.GetDescription(acv.stage);

			this.coinsIcon.gameObject.SetActive(coinReward > 0);
			this.coins.gameObject.SetActive(coinReward > 0);
			this.coins.text = coinReward.ToString("N0");
			
			this.points.gameObject.SetActive(conAchievement.GetScore(acv.stage - 1) > 0);
			this.points.text = scoreText;
		}
	}
}
