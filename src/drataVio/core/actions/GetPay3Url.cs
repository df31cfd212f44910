/*
 * Fetches a URL string from the "getPay3Url" endpoint. The class has no access modifier, so it is
 * internal.
 */
using drataVio.models;
using UnityEngine;

namespace drataVio.core.actions {

	class GetPay3Url : AbstractUpdate <GetPay3Url.Result> {
		public GetPay3Url () : base("getPay3Url") {
		}
		public sealed class Result : DefaultResult {
			public string url;
		}
	}
}
