/*
 * Asks for a new opponent in the given sector; on success it logs the configured sector-change
 * coin cost to analytics.
 */
using UnityEngine.Analytics;
using drataVio.models;

using Dictionary = System.Collections.Generic.Dictionary<string, object>;

namespace drataVio.core.actions {

	public sealed class ChangeOpponent : AbstractUpdate <DefaultResult> {

		public ChangeOpponent (int sectorID) : base("changeOpponent") {
			AddField("sectorID", sectorID);
		}

		protected override void OnSuccess (DefaultResult result) {

			Analytics.CustomEvent (
				"changeOpponent",
				new Dictionary {
					{ "userID", Models.user.userID },
					{ "coins", Models.con.game.sectorChangeCoins }
				}
			);

		}
	}
}
