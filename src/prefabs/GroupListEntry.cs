/*
 * One row of the group search results. SetData copies a GroupInfo into the texts and logo and
 * keeps only the group ID, which ShowGroup later hands to GroupHelpers.DisplayProfile.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;


namespace prefabs
{
    public class GroupListEntry : MonoBehaviour
    {
        public Logo logo;
        public Text groupTag;
        public Text groupName;
        public Text groupBoss;
        public Text groupMembers;
        public Text groupScore;
        
        private int _groupID;

        public void SetData(SearchGroup.GroupInfo group) 
        {
            _groupID = group.groupID;

            groupTag.text = group.tag;
            groupName.text = group.name;
            groupBoss.text = Models.i18n.Get("groupListBoss", "boss", group.bossName);
            groupMembers.text = Models.i18n.Get("groupListMembers", "members", group.numMembers, "maxMembers", Group.MAX_MEMBERS);
            // The score is shown divided by 100 with group separators, e.g. 1234500 gives "12,345"
            // in an English culture.
            groupScore.text = (group.score / 100).ToString("N0");

            logo.SetData(group, true);
        }

        public void ShowGroup()
        {
            GroupHelpers.DisplayProfile(_groupID);
        }
    }

}
