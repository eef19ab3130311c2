/*
 * Counts down a playback duration with two dispatcher timers. One raises Ended once Duration has
 * passed; the other raises MustPreload PreloadTime before that end. StartTimer stops both,
 * recomputes their intervals and restarts them, and each fires once per start because its tick
 * handler stops it. After Dispose drops the timers, IsTimerEnabled is false and StartTimer does
 * nothing.
 */
#region

using NLog;
using System;
using System.Windows.Controls;
using System.Windows.Threading;

#endregion

namespace dalvilio.PlayerLib.Display {
	public class BaseTimer : UserControl, IDisposable {
		public delegate void EndedHandler(object sender);

		public delegate void PreloadHandler(object sender);

		public event EndedHandler Ended;

		public event PreloadHandler MustPreload;

		private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// When Ended is due, set by StartTimer; DateTime.MaxValue until the first start.
		/// </summary>
		private DateTime _NextTickfield = DateTime.MaxValue;

		private DispatcherTimer _preload;

		private bool _isTimerEnabledfield = true;

		private bool _DidPreloadfield = false;

		private DispatcherTimer _timer;
		private TimeSpan _duration = TimeSpan.FromSeconds(0);
		private TimeSpan _preloadTime = TimeSpan.FromSeconds(5);

		public DateTime NextTick {
			get => _NextTickfield;

			set => _NextTickfield = value;
		}

		protected bool IsTimerEnabled {
			// False both when disabled and after Dispose has released the timer.
			get => _timer != null && _isTimerEnabledfield;

			set => _isTimerEnabledfield = value;
		}

		public TimeSpan Duration {
			get => _duration;

			set {
				// Negative durations are clamped to zero; the log shows the value as passed in.
				if (value < TimeSpan.FromSeconds(0)) _duration = TimeSpan.FromSeconds(0);
				else _duration = value;
				ClassLogger.Debug("neue Duration= {0}", value);
			}
		 }

		public TimeSpan PreloadTime {
			get => _preloadTime;

			set {
				_preloadTime = value;
				ClassLogger.Debug("Preload = {0}", value);
			}
		 }

		public bool DidPreload {
			get => _DidPreloadfield;

			set => _DidPreloadfield = value;
		}

		protected BaseTimer() { CreateTimer(); }

		private void Preloadtick(object sender, EventArgs e) {
			// Stopping first makes the preload timer one-shot. DidPreload is set only here, after
			// the handlers have run, and StartTimer does not reset it.
			_preload.Stop();
			OnPreload();
			DidPreload = true;
		}

		private void Timertick(object sender, EventArgs e) {
			// DispatcherTimer repeats, so it is stopped before raising Ended.
			_timer.Stop();
			OnEnded();
		}

		private void OnEnded() {
			EndedHandler temp = Ended;
			if (temp != null) temp(this);
		}

		private void CreateTimer() {
			if (_timer != null) return;
			// Both timers bind to the dispatcher of the thread that constructs this control.
			_timer = new DispatcherTimer(DispatcherPriority.Background,
										 Dispatcher.CurrentDispatcher);
			_timer.Tick += Timertick;
			if (_preload != null) return;
			_preload = new DispatcherTimer(DispatcherPriority.Background,
										   Dispatcher.CurrentDispatcher);
			_preload.Tick += Preloadtick;
			DidPreload = false;
		}

		public void OnPreload() {
			PreloadHandler temp = MustPreload;
			if (temp != null) temp(this);
		}

		public void StartTimer(bool mustpreload = true) {
			try {
				if (!IsTimerEnabled) return;
				StopTimer();
				CreateTimer();
				NextTick = DateTime.Now + Duration;
				_timer.Interval = Duration;
				if (mustpreload) {
					// The cap applies to this run only; PreloadTime itself stays. When the delta is
					// zero, MustPreload is raised synchronously here.
					TimeSpan preloadtime = PreloadTime;
					if (preloadtime > Duration) {
						preloadtime = Duration;
					}


					// With Duration 30 s and PreloadTime 5 s, MustPreload fires at 25 s; a
					// PreloadTime of 40 s is capped to 30 s, giving a zero delta.
					TimeSpan preloaddelta = Duration - preloadtime;
					if (preloaddelta.TotalSeconds <= 0)
						OnPreload();
					else {
						_preload.Interval = preloaddelta;
						_preload.Start();
					}
				}

				_timer.Start();
			} catch (Exception ex) {
				ClassLogger.Error(ex);
			}
		}

		public void StopTimer() {
			if (_timer != null) {
				_timer.Stop();
			}

			if (_preload != null) {
				_preload.Stop();
			}
		}

		public virtual void Dispose() {
			if (_timer != null) {
				_timer.Tick -= Timertick;
				_timer.Stop();
				_timer = null;
			}

			if (_preload != null) {
				_preload.Tick -= Preloadtick;
				_preload.Stop();
				_preload = null;
			}
		}
	}
}
