/*
 * Shows the countdown before a happening starts and the coin rewards for the top three places. On
 * enable it draws the description once, then registers a one-second timer that redraws it until
 * the happening's dtEnd and calls Close when that time is reached.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio;
using drataVio.core;
using drataVio.models;



namespace prefabs {
	public class HappeningWarmupPage : Page {

		public Text description;

		public Text firstAmount;
		public Text secondAmount;
		public Text thirdAmount;

		TimerController.Timer _timer;
		All.Happening _happening;

		public override string GetTitle() {
			return Models.i18n.Get("happening.titlePrefix")
					+ Models.i18n.Get(string.Format("happening.{0}.title", Models.all.happening.type) )
					+ Models.i18n.Get("happening.titleSuffix");
		}

		void OnEnable() {
			// The happening is captured on the first enable only. Later enables keep counting down
			// to that same one, even if the model holds a newer one.
			if (_happening == null)  {
				_happening = Models.all.happening;
			}
			SetDescription((_happening.dtEnd - App.ServerNow).TotalSeconds );
			_timer = TimerController.RegisterTimer(_happening.dtEnd, SetDescription, 1, Close);
            SetRewards();
		}

		void OnDisable() {
			if (_timer != null) {
				TimerController.DeregisterTimer(_timer);
				_timer = null;
			}
		}
        void SetDescription(double remaining) {
			var descriptionText =Models.i18n.Get("happening."+ _happening.type + ".description") + "\n";
			var time = Utilities.FormatTime(remaining).Color("#00AA3D");
			var startingIn = Models.i18n.Get("happening.start", "start", time).Bold();
			description.text = descriptionText + startingIn;
		}

		void SetRewards() {
			firstAmount.text = Models.con.game.happeningCoinsFirst.ToString("N0");
			secondAmount.text = Models.con.game.happeningCoinsSecond.ToString("N0");
			thirdAmount.text = Models.con.game.happeningCoinsThird.ToString("N0");
		}		
	}
}
