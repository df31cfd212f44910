/*
 * Sends a reward claim request with no fields.
 */
using drataVio;
using drataVio.models;
using UnityEngine.Analytics;

using Dictionary = System.Collections.Generic.Dictionary<string, object>;

namespace drataVio.core.actions {

	public sealed class ClaimXmasReward : AbstractUpdate <DefaultResult> {

		public ClaimXmasReward () : base("claimXmasReward") {
			
		}
	}
}
