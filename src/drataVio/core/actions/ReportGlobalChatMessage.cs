/*
 * Action "reportGlobalChatMessage" that identifies the reported message by its numeric messageID.
 */
namespace drataVio.core.actions
{
    public sealed class ReportGlobalChatMessage : AbstractUpdate<DefaultResult>
    {
        public ReportGlobalChatMessage(int messageID)
            :base("reportGlobalChatMessage")
        {
            AddField("messageID", messageID);
        }
    }
}
