/*
 * Action "rejectApplication" that identifies the applicant only by the numeric userID.
 */
namespace drataVio.core.actions
{
    public sealed class RejectApplication : AbstractUpdate<DefaultResult>
    {
        public RejectApplication(int userID)
            : base("rejectApplication")
        {
            AddField("userID", userID);
        }
    }
}
