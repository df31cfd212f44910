/*
 * Shows the happening's phase on the map. On each All change it rebuilds the region's colour, icon
 * and countdown from Models.all.happening, and a click opens the matching dialog or window.
 * Refresh keeps at most one countdown timer, deregistering the old one before it picks a mode.
 */
using UnityEngine;
using UnityEngine.UI;
using scene.ui;
using drataVio.core;

namespace drataVio.map {

	public class HappeningRegionController : MonoBehaviour {
		
		public Region region;
		public GameObject icon;
		public Text countdown;

		private core.TimerController.Timer _timer;
		
		
		private class DisplayMode {
			public Color color { get; private set; }
			public bool hasIcon { get; private set; }
			public bool hasCountdown { get; private set; }

			/// <summary>
			/// Properties left unset stay false, so DEFAULT hides both icon and countdown and
			/// COOLDOWN shows the icon only.
			/// </summary>
			public static DisplayMode DEFAULT = new DisplayMode {
				color = MapColors.happeningDefault
			};
			public static DisplayMode WARMUP = new DisplayMode {
				color = MapColors.happeningWarmup,
				hasIcon = true,
				hasCountdown = true
			};
			public static DisplayMode ACTIVE = new DisplayMode {
				color = MapColors.happeningActive,
				hasIcon = true,
				hasCountdown = true
			};
			public static DisplayMode COOLDOWN = new DisplayMode {
				color = MapColors.happeningCooldown,
				hasIcon = true
			};
		}
		
		
		private void OnEnable() {
			drataVio.models.ChangeEventSource<drataVio.models.All>.Changed += OnAllChanged;
		}
		
		/// <summary>
		/// Pairs with OnEnable by removing the handler, and deregisters the timer; nulling _timer
		/// lets the next Refresh skip deregistering it again.
		/// </summary>
		private void OnDisable() {
			drataVio.models.ChangeEventSource<drataVio.models.All>.Changed -= OnAllChanged;
			// OnEnable's subscription refreshes at once, which starts the countdown again.
			drataVio.core.TimerController.DeregisterTimer(this._timer);
			this._timer = null;
		}
		
		/// <summary>
		/// Ignores args and reads the current happening from Models.all.
		/// </summary>
		private void OnAllChanged(object sender, drataVio.models.ChangedArgs<drataVio.models.All> args) {
			this.Refresh(drataVio.models.Models.all.happening);
		}
		
		private void Refresh(drataVio.models.All.Happening happening) {
			if (this._timer != null) {
				drataVio.core.TimerController.DeregisterTimer(this._timer);
				this._timer = null;
			}
			
			if (happening == null) {
				SetDisplayMode(DisplayMode.DEFAULT);
			} else if (happening.IsWarmup()) {
				// Writes the remaining time once before registering the timer, so the text is
				// right straight away; with dtEnd 90 seconds after ServerNow, UpdateCountdown
				// receives 90.
				this.UpdateCountdown((happening.dtEnd - App.ServerNow).TotalSeconds);
				this._timer = core.TimerController.RegisterTimer(happening.dtEnd, this.UpdateCountdown, 1);
				SetDisplayMode(DisplayMode.WARMUP);
			} else if (happening.IsActive()) {
				this.UpdateCountdown((happening.dtEnd - App.ServerNow).TotalSeconds);
				this._timer = core.TimerController.RegisterTimer(happening.dtEnd, this.UpdateCountdown, 1);
				SetDisplayMode(DisplayMode.ACTIVE);
			} else if (happening.IsCooldown()) {
				SetDisplayMode(DisplayMode.COOLDOWN);
			} else {
				SetDisplayMode(DisplayMode.DEFAULT);
			}
		}
		
		private void SetDisplayMode(DisplayMode mode) {
			region.SetColor(mode.color);
			icon.SetActive(mode.hasIcon);
			countdown.SetActive(mode.hasCountdown);
		}
		
		private void UpdateCountdown(double remaining) {
			this.countdown.text = core.Utilities.FormatTime(remaining);
		}
		
		/// <summary>
		/// Active and cooldown both open the ranking window; a happening in none of the three
		/// phases leads to no action.
		/// </summary>
		public void HandleClick() {
			
			var happening = drataVio.models.Models.all.happening;
			if (happening == null) {
				Dialog.Show(drataVio.models.Models.i18n.Get("happening.inactive.title"), drataVio.models.Models.i18n.Get("happening.inactive.text"));
			} else if (happening.IsWarmup()) {
				prefabs.Window.Show("happeningWarmup");
			} else if (happening.IsActive()) {
				prefabs.Window.Show("happeningRanking");
			} else if (happening.IsCooldown()) {
				prefabs.Window.Show("happeningRanking");
			}
		}
		
	}

}
