/*
 * Asks for a new duel opponent using a token instead of coins; on success it logs only the user
 * ID.
 */
using UnityEngine.Analytics;
using drataVio.models;

using Dictionary = System.Collections.Generic.Dictionary<string, object>;

namespace drataVio.core.actions {

	public class ChangeDuelOpponentWithToken : AbstractUpdate <GetDuelOpponent.Result> {

		public ChangeDuelOpponentWithToken () : base("changeDuelOpponentWithToken") {
		}

		protected override void OnSuccess (GetDuelOpponent.Result result) {

			Analytics.CustomEvent (
				"changeDuelOpponentWithToken",
				new Dictionary {
					{ "userID", Models.user.userID }
				}
			);

		}
	}
}
