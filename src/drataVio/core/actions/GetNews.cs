/*
 * Fetches a single news item with a GET request. The item has a title, a message and a time.
 */
using System;

namespace drataVio.core.actions {

	public class GetNews : AbstractUpdate <GetNews.Result> {

		public GetNews () : base("getNews", HttpMethod.Get) {
		}

		public sealed class News {
			public string title;
			public string message;
			public DateTime dt;
		}

		public sealed class Result : DefaultResult {
			public News news;
		}
	}
}
