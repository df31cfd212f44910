/*
 * Fills a rank-up popup from a ChallengeRankUpEvent and plays the feedback sound on enable. It
 * activates itself after setting its texts.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.serverEvent;
using drataVio.models;
using scene;
using scene.audio;

namespace prefabs {
	public class ChallengeRankUpFeedback : AbstractFeedback
	{
		public Image rankIcon;
		public Text rankText;
		public Text titleText;
		public Text bonusText;

		void OnEnable()
		{
			Sound.FEEDBACK.Play();
		}

		public override AbstractFeedback InitFromEvent(IServerEvent e)
		{
			this.SetData((e as ChallengeRankUpEvent).newRank);
			return this;
		}
		
		public void SetData(int newRank) {
			titleText.text = Models.i18n.Get("challenge.rankUp");
			bonusText.text = Models.i18n.Get("challenge.rankBonus", "bonus", newRank);
			rankText.text = newRank.ToString();

			scene.ResourceHolder.LoadResourceEvent += (resources) =>
			{
				// The icon is chosen per block of ten ranks: rank 27 uses the sprite at 20, and
				// rank 9 uses the one at 0.
				this.rankIcon.sprite = resources.challengeRanksNamed[newRank - (newRank % 10)];
			};
			
			this.gameObject.SetActive(true);
		}
	}
}
