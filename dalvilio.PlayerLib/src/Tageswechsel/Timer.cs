using System;
using System.Windows.Threading;
using NLog;

namespace dalvilio.PlayerLib.Tageswechsel
{
    /// <summary>
    /// Fires TimerElapsed on the dispatcher of the constructing thread: with Start() at the next
    /// midnight and then every midnight (day change), with Start(range) once after the range.
    /// </summary>
    public class Timer
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        public delegate void TimerElapsedHandler(object sender);

        public event TimerElapsedHandler TimerElapsed;

        private readonly DispatcherTimer _timer = new DispatcherTimer(DispatcherPriority.Normal);

        private bool _daily;

        public Timer()
        {
            _timer.Tick += TimerOnTick;
        }

        /// <summary>
        /// Fires at the next midnight, then daily.
        /// </summary>
        public void Start()
        {
            _daily = true;
            StartIn(DateTime.Today.AddDays(1) - DateTime.Now);
        }

        /// <summary>
        /// Fires once after range.
        /// </summary>
        public void Start(TimeSpan range)
        {
            _daily = false;
            StartIn(range);
        }

        private void StartIn(TimeSpan range)
        {
            _timer.Stop();
            if (range < TimeSpan.Zero) range = TimeSpan.Zero;
            ClassLogger.Info("Timer fires in {0}", range);
            _timer.Interval = range;
            _timer.Start();
        }

        private void TimerOnTick(object sender, EventArgs e)
        {
            _timer.Stop();
            // The next midnight is taken afresh each day, so the timer does not drift.
            if (_daily) StartIn(DateTime.Today.AddDays(1) - DateTime.Now);
            try
            {
                TimerElapsed?.Invoke(this);
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }
    }
}
