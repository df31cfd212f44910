/*
 * Requests addMember for a user id sent as an int field.
 */
using drataVio.models;
using drataVio.models.profiles;

namespace drataVio.core.actions {
    public sealed class AddMember : AbstractUpdate<DefaultResult> {
        public AddMember(int userID):base("addMember") {
            this.AddField("userID", userID);
        }
    }
}
