/*
 * Buys and starts a number of units of one class, sending the class name and the count; a negative
 * count throws, while zero passes.
 */
using drataVio.models;
using System;
using UnityEngine.Analytics;
using System.Collections.Generic;

namespace drataVio.core.actions {
    public class BuyAndStartUnits:AbstractUpdate<DefaultResult> {
        private readonly UnitClass _unitClass;
        private int _price;

		public BuyAndStartUnits(UnitClass clazz, int num, int coinsNeeded):base("buyAndStartUnits") {
            if (num < 0) {
                throw new ArgumentException("num = " + num);
            }
            _unitClass = clazz;
            _price = coinsNeeded;
            this.AddField("class", _unitClass.ToString());
            this.AddField("num", num);
        }

        /// <summary>
        /// Logs the class and the caller-supplied price; the unit count is not part of the
        /// analytics event.
        /// </summary>
        protected override void OnSuccess(DefaultResult result) {
            Analytics.CustomEvent("buyAndStartUnits", new Dictionary<string, object>
            {
                { "userID", Models.user.userID },
                { "unitClass", _unitClass.ToString() },
                { "price", _price }
            });
        }
    }
}
