/*
 * Fills one leader slot of the hall of fame from a user or group ranking profile passed in through
 * the visitor; NPC and admin profiles leave the slot unchanged.
 */
using drataVio;
using drataVio.core.actions;
using drataVio.models.profiles;
using UnityEngine;
using drataVio.models;

namespace prefabs {
	public class HofLeader : MonoBehaviour, IProfileView {
		public Logo logo;
		public UnityEngine.UI.Text textTop;
		public UnityEngine.UI.Text textMiddle;
		public UnityEngine.UI.Text textBottom;
		public UnityEngine.UI.Text textReward;
		public UnityEngine.UI.Text textScore;

		/// <summary>
		/// N0 formats with group separators and no decimals, so 12500 shows as "12,500" under an
		/// English culture.
		/// </summary>
		public void SetReward(int reward){
			this.textReward.text = reward.ToString("N0");
		}

		public void Visit(IUserProfile profile){
			GetRanking.UserRankProfile userProfile = profile as GetRanking.UserRankProfile;
			textScore.text = userProfile.score.ToString("N0");
			textTop.text = userProfile.name;

			logo.SetData(userProfile, true);
			logo.gameObject.SetActive(true);

			textMiddle.text = Models.i18n.Get("rank_" + userProfile.rank);

			// textBottom is optional in the prefab, so the group line is written only when it is
			// assigned.
			if (textBottom)
				textBottom.text = UserHelpers.GroupText(profile);
		}

		public void Visit (IGroupProfile profile) {
			GetRanking.GroupRankProfile groupProfile = profile as GetRanking.GroupRankProfile;
			textScore.text = groupProfile.score.ToString("N0");

			logo.gameObject.SetActive(true);
			// A groupID of 0 marks an entry with no group: the logo is hidden and a localized
			// no-group text replaces the name and founder.
			if (groupProfile.groupID != 0){
				logo.SetData(groupProfile, true);

				textTop.text = groupProfile.name;
				textMiddle.text = Models.i18n.Get("founder") + ": " + groupProfile.bossName;
			}else {
				logo.gameObject.SetActive(false);
				textTop.text = Models.i18n.Get("ranking.noGroup");
				textMiddle.text = string.Empty;
			}

			if (textBottom != null)
				textBottom.text = Models.i18n.Get("groupMembers") + ": " + groupProfile.numMembers + "/" + Group.MAX_MEMBERS;
		}

		public void Visit (INpcProfile profile) {
		}

		public void Visit (IAdminProfile profile) {
		}
	}

}
