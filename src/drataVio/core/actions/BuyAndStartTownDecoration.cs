/*
 * Buys and starts a town decoration by id, checking the id against Models.con.townDecorations. On
 * success it logs the id and coin cost to Unity Analytics.
 */
using System;
using drataVio.models;
using UnityEngine.Analytics;
using System.Collections.Generic;

namespace drataVio.core.actions {
    public sealed class BuyAndStartTownDecoration : AbstractUpdate<DefaultResult> {
        readonly int _decoID;
        readonly int _coinsNeeded;

        public BuyAndStartTownDecoration(int id, int coinsNeeded) : base("buyAndStartTownDecoration") {
            _decoID = id;
            _coinsNeeded = coinsNeeded;

            // The fields are stored before this check, but a bad id throws before AddField, so the
            // constructor fails and no instance is returned.
            if (Models.con.townDecorations.ContainsKey(_decoID) == false) {
                throw new ArgumentException("id = " + _decoID);
            }
            AddField("id", _decoID);
        }

        protected override void OnSuccess(DefaultResult result) {
            Analytics.CustomEvent("buyAndStartTownDecoration", new Dictionary<string, object>
            {
                { "userID", Models.user.userID },
                { "decoID", _decoID },
                { "coins", _coinsNeeded }
            });
        }
    }
}
