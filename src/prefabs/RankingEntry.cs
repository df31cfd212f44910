/*
 * Standard ranking row: SetPosition shows the place number and a badge, and the user and group
 * Visit overloads fill the name, score, logo and the middle and bottom lines. User rows show the
 * rank icon; group rows hide it.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;

namespace prefabs
{
	public class RankingEntry : ARankingEntry
	{
		public Text _textPosition;
		public Logo _logo;
		public Image _imgPosition;
		public Image _imgRank;
		public Text _textTop;
		public Text _textMiddle;
		public Text _textBottom;
		public Text _textScore;
		public Sprite[] _positionSprites;

		public override void SetPosition(int position)
		{
			// Positions of 0 or below show "-".
			_textPosition.text = position <= 0 ? "-" : position.ToString();

			// Places 1 to 3 use badges 0 to 2 and every other place, unranked included, uses badge
			// 3, so _positionSprites needs four entries; position 2 uses index 1 and position 57
			// index 3.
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

			_imgRank.gameObject.SetActive(true);
			_imgRank.sprite = Models.con.GetRankSprite(userProfile.rank);

			if (_textBottom)
				_textBottom.text = UserHelpers.GroupText(profile);
		}

		public override void Visit (IGroupProfile profile) {
			GetRanking.GroupRankProfile groupProfile = profile as GetRanking.GroupRankProfile;
			SetPosition(groupProfile.position);

			_textScore.text = groupProfile.score.ToString("N0");

			_logo.gameObject.SetActive(true);
			// A groupID of 0 marks an entry with no group; the logo is hidden and a localized
			// no-group text takes its place.
			if (groupProfile.groupID != 0){
				_logo.SetData(groupProfile, true);

				_textTop.text = groupProfile.name;
				_textMiddle.text = Models.i18n.Get("founder") + ": " + groupProfile.bossName;
			}else {
				_logo.gameObject.SetActive(false);
				_textTop.text = Models.i18n.Get("ranking.noGroup");
				_textMiddle.text = string.Empty;
			}

			_imgRank.gameObject.SetActive(false);

			if (_textBottom != null)
				_textBottom.text = Models.i18n.Get("groupMembers") + ": " + groupProfile.numMembers + "/" + Group.MAX_MEMBERS;
		}

		#endregion

	}
}
