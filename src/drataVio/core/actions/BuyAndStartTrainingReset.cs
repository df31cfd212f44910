/*
 * Buys and starts a training reset of the given type, sent as the "type" field. On success it logs
 * the type and coin cost as an analytics event.
 */
using drataVio.models;
using UnityEngine.Analytics;
using System.Collections.Generic;

namespace drataVio.core.actions
{
    public sealed class BuyAndStartTrainingReset : AbstractUpdate<DefaultResult> {
        readonly string _resetType;
        /// <summary>
        /// The coin amount comes from the caller and is only logged; it is not sent with the
        /// request.
        /// </summary>
        readonly int _resetCoins;

        public BuyAndStartTrainingReset(string resetType, int resetCoins) : base("buyAndStartTrainingReset") {
            _resetType = resetType;
            _resetCoins = resetCoins;

            this.AddField("type", resetType);
        }

        protected override void OnSuccess(DefaultResult result) {
            Analytics.CustomEvent("buyAndStartTrainingReset", new Dictionary<string, object>
            {
                { "userID", Models.user.userID },
                { "resetType", _resetType },
                { "coinsNeeded", _resetCoins }
            });
        }
    }
}
