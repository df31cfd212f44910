/*
 * Buys charges of a booster item whose type must be a key in Models.con.boosterItems; num is sent
 * as the "charges" field.
 */
using drataVio.models;
using System;
using UnityEngine.Analytics;
using System.Collections.Generic;

namespace drataVio.core.actions {
    public sealed class BuyBoosterItem : AbstractUpdate<DefaultResult> {
        private string _boughtItem;
        private int _num;

        public BuyBoosterItem(string type, int num):base("buyBoosterItem") {
            if (!Models.con.boosterItems.ContainsKey(type)) {
                throw new ArgumentException("type = " + type);
            }
            _boughtItem = type;
            _num = num;
            this.AddField("type", type);
            this.AddField("charges", num);
        }

        /// <summary>
        /// The logged coin value is the item's stored coin entry, not multiplied by the number of
        /// charges.
        /// </summary>
        protected override void OnSuccess(DefaultResult result) {
            var bought = Models.con.boosterItems[_boughtItem];

            Analytics.CustomEvent("buyBoosterItem", new Dictionary<string, object>
            {
                { "userID", Models.user.userID },
                { "itemType", _boughtItem },
                { "charges", _num },
                { "coins", bought.coin }
            });
        }
    }
}
