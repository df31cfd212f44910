using System;
using System.Collections.Generic;
using UnityEngine;

namespace drataVio.core {

	/// <summary>
	/// Counts timers against App.ServerNow, once a frame, on an object of its own that survives scene
	/// loads. A Timer reports the remaining seconds every period seconds and, once its end has
	/// passed, 0 and then its done action; an UpTimer reports the seconds passed since its start
	/// every second until it is deregistered.
	/// </summary>
	public class TimerController : MonoBehaviour {

		public class Timer {
			public static class TickInterval {
				public const int Second = 1;
			}

			internal DateTime end;
			internal Action<double> tick;
			internal int period;
			internal Action done;
			internal DateTime nextTick;
		}

		public class UpTimer {
			internal DateTime start;
			internal Action<double> tick;
			internal DateTime nextTick;
		}

		static readonly List<Timer> _timers = new List<Timer>();
		static readonly List<UpTimer> _upTimers = new List<UpTimer>();
		static TimerController _runner;

		static void EnsureRunner() {
			if (_runner)
				return;
			_runner = new GameObject("TimerController").AddComponent<TimerController>();
			DontDestroyOnLoad(_runner.gameObject);
		}

		public static Timer RegisterTimer(DateTime end, Action<double> remaining, int period = Timer.TickInterval.Second, Action onDone = null) {
			EnsureRunner();
			var timer = new Timer { end = end, tick = remaining, period = Math.Max(period, 1), done = onDone };
			timer.nextTick = App.ServerNow.AddSeconds(timer.period);
			_timers.Add(timer);
			return timer;
		}

		public static Timer RegisterTimer(DateTime end, Action onDone) {
			return RegisterTimer(end, null, Timer.TickInterval.Second, onDone);
		}

		public static UpTimer RegisterUpTimer(DateTime start, Action<double> passed) {
			EnsureRunner();
			var timer = new UpTimer { start = start, tick = passed, nextTick = App.ServerNow.AddSeconds(1) };
			_upTimers.Add(timer);
			return timer;
		}

		public static void DeregisterTimer(Timer timer) {
			_timers.Remove(timer);
		}

		public static void DeregisterTimer(UpTimer timer) {
			_upTimers.Remove(timer);
		}

		void Update() {
			DateTime now = App.ServerNow;
			foreach (var timer in _timers.ToArray()) {
				if (!_timers.Contains(timer))
					continue;
				if (now >= timer.end) {
					_timers.Remove(timer);
					if (timer.tick != null)
						timer.tick(0);
					if (timer.done != null)
						timer.done();
				}
				else if (now >= timer.nextTick) {
					timer.nextTick = now.AddSeconds(timer.period);
					if (timer.tick != null)
						timer.tick((timer.end - now).TotalSeconds);
				}
			}
			foreach (var timer in _upTimers.ToArray()) {
				if (now < timer.nextTick || !_upTimers.Contains(timer))
					continue;
				timer.nextTick = now.AddSeconds(1);
				timer.tick((now - timer.start).TotalSeconds);
			}
		}
	}
}
