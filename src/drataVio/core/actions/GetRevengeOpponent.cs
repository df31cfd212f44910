/*
 * Fetches the revenge data for a past battle, by battle ID, with a GET request.
 */
using drataVio.models;
using Assets.scripts.models;

namespace drataVio.core.actions {
	public class GetRevengeOpponent : AbstractUpdate <GetRevengeOpponent.Result> {

		public GetRevengeOpponent (int battleID) : base("getRevengeOpponent", HttpMethod.Get) {
			AddField("battleID", battleID);
		}

		public sealed class Result : DefaultResult {
			public Revenge revenge;
		}
	}
}
