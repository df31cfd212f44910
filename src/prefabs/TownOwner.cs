/*
 * Each time it is enabled, fills the logo, name, group and rank from the town owner's profile, or
 * hides the logo and shows the exitTown text when the town has no owner.
 */
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class TownOwner: MonoBehaviour
	{

		public Logo logo;
		public Text username, groupName, groupRank;

		void OnEnable ()
		{
			var profile = Controllers.town.GetOwner ();
			if (profile != null)
				SetData (profile);
			else
				SetEmpty();
		}

		private void SetData (IUserProfileable profile)
		{
			logo.SetActive(true);
			logo.SetData (profile, true);
			username.text = profile.name;
			// Without a group both the group name and rank stay blank.
			groupName.text = profile.group == null ? string.Empty : profile.group.GroupText ();
			// The rank text key is built from the profile's group rank value.
			groupRank.text = profile.group == null ? string.Empty : Models.i18n.Get ("group.rank." + profile.groupRank);
		}

		private void SetEmpty()
		{
			logo.SetActive (false);
			username.text = string.Empty;
			// With no owner, the group name slot shows the exitTown text.
			groupName.text = Models.i18n.Get ("exitTown");	
			groupRank.text = string.Empty;
		}
	}
}
