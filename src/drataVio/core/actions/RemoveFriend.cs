/*
 * Action "removeFriend" that sends the profile's userID and reads the reply as a GetUser.Result.
 */
using drataVio.models.profiles;

namespace drataVio.core.actions
{
    public sealed class RemoveFriend : AbstractUpdate<GetUser.Result>
    {

        public RemoveFriend(IUserProfile user)
            : base("removeFriend")
        {
            AddField("userID", user.userID);
        }
    }
}
