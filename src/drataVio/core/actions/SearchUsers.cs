/*
 * Action "searchUsers" that sends the term as "name" and reads back a list of user profiles typed
 * by the IUserProfileable interface.
 */
using drataVio.models.profiles;
using System.Collections.Generic;

namespace drataVio.core.actions
{
    public sealed class SearchUsers : AbstractUpdate<SearchUsers.Result>
    {
        public SearchUsers(string searchTerm)
            : base("searchUsers")
        {
            AddField("name", searchTerm);
        }

        public class Result : DefaultResult
        {
            public List<IUserProfileable> users;
        }
    }
}
