/*
 * Fetches the transport history for one ware type with a GET request, passing the unread flag held
 * by the map model.
 */
using System;
using System.Collections.Generic;
using drataVio.models;

namespace drataVio.core.actions {

	public sealed class GetTransports : AbstractUpdate <GetTransports.Result> {
		
		public GetTransports (string wareType) : base("getTransports", HttpMethod.Get) {
			AddField("wareType", wareType);
			// The lookup needs wareType to be one that Models.map.transports already holds.
			AddField("hasUnreadTransports", Models.map.transports[wareType].hasUnreadTransports);
		}
		
		public sealed class TransportEntry {
			public string result;
			public int amount;
			public DateTime dt;
		}
		
		public sealed class Result : DefaultResult {
			public List<TransportEntry> transports;
		}
	}
}
