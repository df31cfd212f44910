/*
 * Action "searchGroups" that sends the term as "name". The reply lists matching groups as
 * GroupProfile data extended with an int score.
 */
using drataVio.models.profiles;
using System.Collections.Generic;

namespace drataVio.core.actions
{
    public sealed class SearchGroup : AbstractUpdate<SearchGroup.Result>
    {
        public SearchGroup(string searchTerm)
            : base("searchGroups")
        {
            AddField("name", searchTerm);
        }

        public class GroupInfo : GroupProfile
        {
            public int score;
        }

        public class Result : DefaultResult
        {
            public List<GroupInfo> groups;
        }
    }
}
