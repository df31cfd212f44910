/*
 * Fetches the posts of one thread with a GET request. readAs is passed through unchanged.
 */
using System.Collections.Generic;
using drataVio.models.messaging;

namespace drataVio.core.actions {
    public sealed class GetThread : AbstractUpdate <GetThread.Result> {

        public class Result : DefaultResult {
            public List<Post> thread;
        }

        public GetThread (int threadID, string readAs) :
            base("getThread", HttpMethod.Get) {
            AddField("threadID", threadID);
            AddField("readAs", readAs);
        }
    }
}
