/*
 * Shows one member's name and war stats, formatted like the scores, and keeps the member's profile
 * so that ShowProfile can open it.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.core.actions;
using drataVio.models.profiles;

namespace prefabs {
	/// <summary>
	/// One member's line in the group war details.
	/// </summary>
	public class GroupWarDetailsEntry : MonoBehaviour {

		public Text memberName;
		public Text points;
		public Text killed;
		public Text lost;
		public Text ops;

		private UserProfile _profile;

		public void SetData(GetGroupWarInfo.GroupWarMemberStats stats) {
			_profile = stats.profile;
			memberName.text = stats.profile.name;
			points.text = stats.points.ToString("N0");
			killed.text = stats.killed.ToString("N0");
			lost.text = stats.lost.ToString("N0");
			ops.text = stats.ops.ToString("N0");
		}

		public void ShowProfile() {
			// Opens the profile stored by the last SetData.
			_profile.DisplayProfile();
		}
	}
}
