/*
 * Sends a purchase request for the unit bonus item with the given config key; on success it
 * reports the user, item key and configured coin cost to analytics.
 */
using System.Collections.Generic;
using UnityEngine;
using drataVio.models;
using static drataVio.models.Constants;
using UnityEngine.Analytics;

using Dictionary = System.Collections.Generic.Dictionary<string, object>;

namespace drataVio.core.actions {

	public sealed class BuyUnitBonusItem : AbstractUpdate <DefaultResult> {

		private string _boughtItem;

		public BuyUnitBonusItem (string type) : base("buyUnitBonusItem") {

			// An unknown key throws ArgumentException before any field is added.
			if(!Models.con.unitBonusItems.ContainsKey(type)) {
				throw new System.ArgumentException("type = " + type);
			}

			_boughtItem = type;

			AddField("type", type);
		}

		protected override void OnSuccess (DefaultResult result) {

			UnitBonusItem unitBonusItem = Models.con.unitBonusItems[_boughtItem];

			// The event is logged under the name "buySkinItem", the same name BuyUnitSkin uses.
			Analytics.CustomEvent (
				"buySkinItem",
				new Dictionary {
					{ "userID", Models.user.userID },
					{ "itemType", _boughtItem },
					{ "coins", unitBonusItem.coin }
				}
			);

		}

	}
}
