/*
 * Fetches who visited a town decoration, and when, with a GET request.
 */
using System;
using System.Collections.Generic;
using drataVio.models.profiles;

namespace drataVio.core.actions {

	public class GetVisitors : AbstractUpdate <GetVisitors.Result> {

		public GetVisitors (int decorationID) : base("getVisitors", HttpMethod.Get) {
			AddField("decorationID", decorationID);
		}

		public sealed class VisitorEntry {
			public DateTime dt;
			public IUserProfileable visitor;
		}

		public sealed class Result : DefaultResult {
			public List<VisitorEntry> visitors;
		}

	}
}
