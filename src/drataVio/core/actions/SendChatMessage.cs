/*
 * Action "sendChatMessage"; the channel argument goes out under the key "type", alongside the
 * message text.
 */
using drataVio.models.chat;

namespace drataVio.core.actions
{
    public sealed class SendChatMessage : AbstractUpdate<DefaultResult>
    {

        public SendChatMessage(string channel, string message)
            : base("sendChatMessage")
        {
            AddField("type", channel);
            AddField("message", message);
        }
    }
}
