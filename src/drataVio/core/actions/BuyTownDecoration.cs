/*
 * Sends a purchase request for the town decoration with the given ID; on success it reports a
 * "buyTownDecoration" analytics event with the user, decoration ID and configured price.
 */
using System.Collections.Generic;
using UnityEngine;
using drataVio.models;
using static drataVio.models.Constants;
using UnityEngine.Analytics;

using Dictionary = System.Collections.Generic.Dictionary<string, object>;

namespace drataVio.core.actions {

	public sealed class BuyTownDecoration : AbstractUpdate <DefaultResult> {

		private int _decoID;

		public BuyTownDecoration (int id) : base("buyTownDecoration") {
			// The ID is stored before the check. A rejected ID still throws, so no object is ever
			// returned for it.
			_decoID = id;

			if(!Models.con.townDecorations.ContainsKey(_decoID)) {
				throw new System.ArgumentException("id = " + _decoID);
			}

			AddField("id", _decoID);
		}

		protected override void OnSuccess (DefaultResult result) {

			// The price is read from config now, at success time, not at construction.
			Analytics.CustomEvent (
				"buyTownDecoration",
				new Dictionary {
					{ "userID", Models.user.userID },
					{ "decoID", _decoID },
					{ "coins", Models.con.townDecorations[_decoID].price }
				}
			);

		}

	}
}
