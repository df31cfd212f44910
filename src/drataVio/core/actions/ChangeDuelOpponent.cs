/*
 * Asks for a new duel opponent and returns the same Result shape as GetDuelOpponent; on success it
 * logs the configured coin cost of the change.
 */
using UnityEngine.Analytics;
using drataVio.models;

using Dictionary = System.Collections.Generic.Dictionary<string, object>;

namespace drataVio.core.actions {

	public class ChangeDuelOpponent : AbstractUpdate <GetDuelOpponent.Result> {

		public ChangeDuelOpponent () : base("changeDuelOpponent") {
		}

		protected override void OnSuccess (GetDuelOpponent.Result result) {

			Analytics.CustomEvent (
				"changeDuelOpponent",
				new Dictionary {
					{ "userID", Models.user.userID },
					{ "coins", Models.con.game.duelChangeCoins }
				}
			);

		}
	}
}
