/*
 * Ranking row with a challenge rank badge instead of the regular rank icon. Position, score, name
 * and group lines are filled as in the standard row; for users the badge and number are set only
 * when the ResourceHolder load event fires with the resources, while group rows hide the badge.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using System;

namespace prefabs
{
	public class RankingPveEntry : ARankingEntry
	{
        public Text _textPosition;
		public Logo _logo;
		public Image _imgPosition;
        public Image _imgChallengeRank;
        public Text _textChallengeRank;
        public Text _textTop;
		public Text _textMiddle;
		public Text _textBottom;
		public Text _textScore;
		public Sprite[] _positionSprites;

		public override void SetPosition(int position)
		{
			// Positions of 0 or below show "-"; places 1 to 3 use badges 0 to 2 and any other
			// place uses badge 3.
			_textPosition.text = position <= 0 ? "-" : position.ToString();

			if (position >= 1 && position <= 3)
				_imgPosition.sprite = _positionSprites[position - 1];
			else 
				_imgPosition.sprite = _positionSprites[3];
		}

		#region IProfileView implementation

		public override void Visit (IUserProfile profile)
		{
			GetRanking.UserRankProfile userProfile = profile as GetRanking.UserRankProfile;

			SetPosition(userProfile.position);
			_textScore.text = userProfile.score.ToString("N0");
			_textTop.text = userProfile.name;

			_logo.SetData(userProfile, true);
			_logo.gameObject.SetActive(true);
			
			_textMiddle.text = Models.i18n.Get("rank_" + userProfile.rank);

            // The handler captures userProfile and fills the badge once the resources arrive.
            scene.ResourceHolder.LoadResourceEvent += delegate (scene.ResourceHolder resources) {
                _imgChallengeRank.SetActive(true);
                // The badge index is the challenge rank divided by ten and floored, so ranks 0 to
                // 9 use sprite 0 and rank 37 uses sprite 3; the text shows the raw value.
                _imgChallengeRank.sprite = resources.challengeRanksNamed[(int)Math.Floor(userProfile.challengeRank / 10.0)];    
                _textChallengeRank.text = userProfile.challengeRank.ToString();
            };

            if (_textBottom)
				_textBottom.text = UserHelpers.GroupText(profile);
		}

		public override void Visit (IGroupProfile profile) {
			GetRanking.GroupRankProfile groupProfile = profile as GetRanking.GroupRankProfile;
			SetPosition(groupProfile.position);

			_textScore.text = groupProfile.score.ToString("N0");

			_logo.gameObject.SetActive(true);
			// A groupID of 0 means no group: the logo is hidden and a localized no-group text is
			// shown.
			if (groupProfile.groupID != 0){
				_logo.SetData(groupProfile, true);

				_textTop.text = groupProfile.name;
				_textMiddle.text = Models.i18n.Get("founder") + ": " + groupProfile.bossName;
			}else {
				_logo.gameObject.SetActive(false);
				_textTop.text = Models.i18n.Get("ranking.noGroup");
				_textMiddle.text = string.Empty;
			}

			_imgChallengeRank.SetActive(false);

			if (_textBottom != null)
				_textBottom.text = Models.i18n.Get("groupMembers") + ": " + groupProfile.numMembers + "/" + Group.MAX_MEMBERS;
		}

		#endregion

	}
}
