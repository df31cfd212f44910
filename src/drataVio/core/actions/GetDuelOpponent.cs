/*
 * Fetches the current duel opponent with a GET request. ChangeDuelOpponent and
 * ChangeDuelOpponentWithToken use this Result type too.
 */
using drataVio.models;

namespace drataVio.core.actions {

	public class GetDuelOpponent : AbstractUpdate <GetDuelOpponent.Result> {

		public GetDuelOpponent () :
			base("getDuelOpponent", HttpMethod.Get) {
		}

		public sealed class Result : DefaultResult {
			public Duel duel;
		}
	}
}
