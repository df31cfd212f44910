/*
 * Sends a purchase request for the premium item with the given config key; on success it reports a
 * "buyPremiumItem" analytics event with the user, item key and configured coin cost.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using drataVio.models;
using static drataVio.models.Constants;

using Dictionary = System.Collections.Generic.Dictionary<string, object>;

namespace drataVio.core.actions {

	public sealed class BuyPremiumItem : AbstractUpdate <DefaultResult> {

		/// <summary>
		/// Config key of the bought item. OnSuccess uses it to look the item up again.
		/// </summary>
		private string _boughtItem;

		public BuyPremiumItem (string type) : base("buyPremiumItem") {

			// An unknown key throws ArgumentException before any field is added.
			if(!Models.con.premiumItems.ContainsKey(type)) {
				throw new System.ArgumentException("type = " + type);
			}

			_boughtItem = type;

			AddField("type", type);
		}

		protected override void OnSuccess (DefaultResult result) {

			PremiumItem premiumItem = Models.con.premiumItems[_boughtItem];

			Analytics.CustomEvent (
				"buyPremiumItem",
				new Dictionary {
					{ "userID", Models.user.userID },
					{ "itemType", _boughtItem },
					{ "coins", premiumItem.coin }
				}
			);

		}

	}
}
