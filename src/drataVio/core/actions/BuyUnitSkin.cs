/*
 * Sends a purchase request for the unit skin with the given config key; on success it logs a
 * "buySkinItem" analytics event with the user, skin key and coin cost.
 */
using System.Collections.Generic;
using UnityEngine;
using drataVio.models;
using static drataVio.models.Constants;
using UnityEngine.Analytics;

using Dictionary = System.Collections.Generic.Dictionary<string, object>;

namespace drataVio.core.actions {

	public sealed class BuyUnitSkin : AbstractUpdate <DefaultResult> {

		private string _boughtSkin;

		public BuyUnitSkin (string type) : base("buyUnitSkin") {

			// An unknown key throws ArgumentException before any field is added.
			if (!Models.con.unitSkins.ContainsKey(type)) {
				throw new System.ArgumentException("type = " + type);
			}

			_boughtSkin = type;

			AddField("type", type);
		}

		protected override void OnSuccess (DefaultResult result) {

			UnitSkin skin = Models.con.unitSkins[_boughtSkin];

			// The item key goes under "type" here, not under "itemType" as in the other purchase
			// events.
			Analytics.CustomEvent (
				"buySkinItem",
				new Dictionary {
					{ "userID", Models.user.userID },
					{ "type", _boughtSkin },
					{ "coins", skin.coin }
				}
			);

		}

	}
}
