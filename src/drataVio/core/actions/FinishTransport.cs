/*
 * Sends a request to finish a map transport, identified by its ware type; on success it logs the
 * transport's outpost ID and ware type.
 */
using drataVio.models;
using UnityEngine.Analytics;

using Dictionary = System.Collections.Generic.Dictionary<string, object>;
using Transport = drataVio.models.Map.Transport;

namespace drataVio.core.actions {

	public sealed class FinishTransport : AbstractUpdate <DefaultResult> {
		/// <summary>
		/// Kept so OnSuccess can report the outpost ID, which is not sent in the request.
		/// </summary>
		private Transport _transport;

		public FinishTransport (Transport transport) : base("finishTransport") {
			_transport = transport;
			AddField("wareType", _transport.wareType);
		}

		protected override void OnSuccess (DefaultResult result) {

			Analytics.CustomEvent (
				"finishTransport",
				new Dictionary {
					{ "userID", Models.user.userID },
					{ "outpostID", _transport.outpostID },
					{ "wareType", _transport.wareType }
				}
			);

		}
	}
}
