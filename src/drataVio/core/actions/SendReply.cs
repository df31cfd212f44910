/*
 * Action "sendReply" that posts into an existing thread, identified by its threadID. The reply
 * returns that thread's posts as a list in Result.thread.
 */
using drataVio.models.messaging;
using System.Collections.Generic;

namespace drataVio.core.actions
{
    public sealed class SendReply : AbstractUpdate<SendReply.Result>
    {
        public SendReply(Thread thread, string message, string replyAs)
            : base ("sendReply")
        {
            AddField("message", message);
            AddField("replyAs", replyAs);
            AddField("threadID", thread.threadID);
        }

        public class Result : DefaultResult
        {
            public List<Post> thread;
        }
    }
}
