/*
 * Sends a request to finish a town "next" entry by ID; on success it logs the entry's class, type
 * and completion coin cost.
 */
using drataVio.models;
using UnityEngine.Analytics;
using static drataVio.models.Town;

using Dictionary = System.Collections.Generic.Dictionary<string, object>;

namespace drataVio.core.actions {

	public sealed class FinishNext : AbstractUpdate <DefaultResult> {
		/// <summary>
		/// Set from Models.town.next when the object is constructed. OnSuccess reports from this
		/// reference and does not look the entry up again.
		/// </summary>
		private readonly NextEntry _next;

		public FinishNext (int nextID) : base("finishNext") {
			// The lookup must succeed before the field is added.
			_next = Models.town.next[nextID];


			AddField("nextID", nextID);
		}

		protected override void OnSuccess (DefaultResult result) {

			Analytics.CustomEvent (
				"finishNext",
				new Dictionary {
					{ "userID", Models.user.userID },
					{ "class", _next.clazz },
					{ "type", _next.type },
					{ "price", _next.GetCompletionCoins () }
				}
			);

		}
	}
}
