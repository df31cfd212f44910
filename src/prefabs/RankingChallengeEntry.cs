/*
 * Fills one challenge ranking row by visiting a user profile. Visit casts it to a ranking profile
 * and shows its position, score, name, logo, rank title and group text, and highlights the row
 * when it belongs to the current user. Visits with other profile kinds leave the row unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using scene;

namespace prefabs
{
	public class RankingChallengeEntry : MonoBehaviour, IProfileView
	{
		public Image backgroundImage;
		public Text textPosition;
		public Logo logo;
		public Image imgPosition;
		public Image imgChallengeRank;
		public Text textChallengeRank;
		public Text textTop;
		public Text textMiddle;
		public Text textBottom;
		public Text textScore;
		public Sprite[] positionSprites;

		public RankingChallengeEntry SetPosition(int position)
		{
			// Position 0 or less shows "-". Positions 1 to 3 use their own sprites and every other
			// position uses the fourth, so positionSprites needs at least four entries.
			textPosition.text = position <= 0 ? "-" : position.ToString();

			if (position >= 1 && position <= 3)
			{
				imgPosition.sprite = positionSprites[position - 1];
			}
			else
			{
				imgPosition.sprite = positionSprites[3];
			}
			return this;
		}

		public void Visit(IUserProfile profile)
		{
			var model = (profile as GetRanking.UserRankProfile);

			SetPosition(model.position);

			textScore.text = model.score.ToString("N0");
			textTop.text = model.name;

			logo.SetData(model, true);
			logo.gameObject.SetActive(true);

			textMiddle.text = Models.i18n.Get("rank_" + model.rank);

			backgroundImage.enabled = Models.user.userID == model.userID;

			ResourceHolder.LoadResourceEvent += resources => {
				imgChallengeRank.SetActive(true);
				// Set once resources load. The badge index is challengeRank divided by ten and
				// rounded down, so 27 gives 2.
				imgChallengeRank.sprite = resources.challengeRanksNamed[((int) System.Math.Floor(model.challengeRank / 10d))];
				textChallengeRank.text = model.challengeRank.ToString();
			};

			// The group text is written only when a bottom text field is assigned.
			if (textBottom)
				textBottom.text = UserHelpers.GroupText(profile);
		}

		public void Visit(INpcProfile profile)
		{
		}

		public void Visit(IGroupProfile profile)
		{
		}

		public void Visit(IAdminProfile profile)
		{
		}
	}
}
