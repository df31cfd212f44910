/*
 * Sends a training reset purchase; on success it reports the reset type and an estimated money
 * value to analytics.
 */
using System.Collections.Generic;
using drataVio.models;
using UnityEngine.Analytics;

using Dictionary = System.Collections.Generic.Dictionary<string, object>;

namespace drataVio.core.actions {

	public sealed class BuyTrainingReset : AbstractUpdate <DefaultResult> {

		private string _resetType;

		public BuyTrainingReset (string resetType) : base("buyTrainingReset") {
			// The reset type is sent unchecked.
			_resetType = resetType;

			AddField("type", _resetType);
		}

		protected override void OnSuccess (DefaultResult result) {

			// Any value other than "all" counts as 4 hours.
			int trainingHours = _resetType == "all" ? 10 : 4;

			double moneyPerHour = BuyAndStart.GetMoneyPerHour ();
			// Example: 12.5 money per hour gives floor(125) = 125 for "all" and floor(50) = 50
			// otherwise.
			int resetMoney = (int) System.Math.Floor (moneyPerHour * trainingHours);

			Analytics.CustomEvent (
				"buyTrainingReset",
				new Dictionary {
					{ "userID", Models.user.userID },
					{ "resetType", _resetType },
					{ "resetMoney", resetMoney }
				}
			);

		}

	}
}
