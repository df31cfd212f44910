/*
 * Action "removeMember" that sends only the member's numeric userID.
 */
namespace drataVio.core.actions
{
    public sealed class RemoveMember : AbstractUpdate<DefaultResult>
    {
        public RemoveMember(int userID)
            : base("removeMember")
        {
            AddField("userID", userID);
        }
    }
}
