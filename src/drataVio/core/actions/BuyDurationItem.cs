/*
 * Sends a purchase request for the duration item with the given config key; on success it reports
 * a "buyDurationItem" analytics event with the user, item key and configured coin cost.
 */
using System.Collections.Generic;
using UnityEngine;
using drataVio.models;
using static drataVio.models.Constants;
using UnityEngine.Analytics;

using Dictionary = System.Collections.Generic.Dictionary<string, object>;

namespace drataVio.core.actions {

	public sealed class BuyDurationItem : AbstractUpdate <DefaultResult> {

		/// <summary>
		/// Config key of the bought item. OnSuccess uses it to look the item up again.
		/// </summary>
		private string _boughtItem;

		public BuyDurationItem (string type) : base("buyDurationItem") {

			// An unknown key throws ArgumentException before any field is added.
			if(!Models.con.durationItems.ContainsKey(type)) {
				throw new System.ArgumentException("type = " + type);
			}

			_boughtItem = type;

			AddField("type", type);
		}

		protected override void OnSuccess (DefaultResult result) {

			DurationItem durationItem = Models.con.durationItems[_boughtItem];

			Analytics.CustomEvent (
				"buyDurationItem",
				new Dictionary {
					{ "userID", Models.user.userID },
					{ "itemType", _boughtItem },
					{ "coins", durationItem.coin }
				}
			);

		}

	}
}
