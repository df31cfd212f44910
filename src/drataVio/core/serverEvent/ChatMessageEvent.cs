/*
 * Server event wrapping one chat Message; Fire notifies the static On handlers when any are
 * attached.
 */
using drataVio.models.chat;

namespace drataVio.core.serverEvent
{
    public class ChatMessageEvent : IServerEvent
    {
        public delegate void OnChatMessageEventDelegate(ChatMessageEvent e);

        public static event OnChatMessageEventDelegate On;

        public Message message;

        public void Fire()
        {
            if (On != null) On(this);
        }
    }
}
