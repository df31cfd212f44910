/*
 * Fetches a page of threads with a GET request. The offset starts at 0.
 */
using drataVio.models.messaging;

namespace drataVio.core.actions {
	public sealed class GetThreads : AbstractUpdate<GetThreads.Result> {

		public class Result : DefaultResult {
			public Thread[] threads;
		}

		public GetThreads (string readAs, int offset=0) : base("getThreads", HttpMethod.Get) {
			AddField("readAs", readAs);
			AddField("offset",offset);
		}
	}
}
