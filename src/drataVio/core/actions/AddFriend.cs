/*
 * Sends the given profile's userID and reads the reply as a GetUser.Result.
 */
using drataVio.models;
using drataVio.models.profiles;

namespace drataVio.core.actions {
    public sealed class AddFriend : AbstractUpdate<GetUser.Result> {
        public AddFriend(IUserProfile user):base("addFriend") {
            this.AddField("userID", user.userID);
        }
    }
}
