using System;
using System.Timers;
using NLog;

namespace dalvilio.Extern.Objects
{
    /// <summary>
    /// Eine Uhrzeit (ab Mitternacht des heutigen Tages), die zu ihrem Zeitpunkt das Ereignis TimeEvent auslösen kann.
    /// Stunden über 23 liegen an den folgenden Tagen (z.B. Begin 22:00 plus 4 Stunden ergibt 26:00, also morgen 02:00).
    /// </summary>
    [Serializable]
    public class Time : IDisposable
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Größter Wert in Millisekunden (TimeSpan.MaxValue), bleibt damit in TimeSpan und Hours darstellbar.
        /// </summary>
        private static readonly long MaxMilliseconds = TimeSpan.MaxValue.Ticks / TimeSpan.TicksPerMillisecond;

        [NonSerialized] private Timer _timer;

        public delegate void TimeEventHandler(object sender);

        /// <summary>
        /// Wird zum Zeitpunkt ausgelöst, sobald <see cref="Activate"/> aufgerufen wurde.
        /// </summary>
        [field: NonSerialized]
        public event TimeEventHandler TimeEvent;

        #region Properties

        public int Hours { get; set; }
        public int Minutes { get; set; }
        public int Seconds { get; set; }
        public int Milliseconds { get; set; }

        public long TotalMilliseconds => (((long)Hours * 60 + Minutes) * 60 + Seconds) * 1000 + Milliseconds;

        public bool IsBeforeNow => IsBefore(DateTime.Now);

        public bool IsAfterNow => IsAfter(DateTime.Now);

        /// <summary>Die aktuelle Uhrzeit, jedes Mal eine neue Instanz.</summary>
        public static Time Now => FromDateTime(DateTime.Now);

        /// <summary>Ein Zeitpunkt, der nie eintritt.</summary>
        public static Time Never => MaxValue();

        #endregion

        #region Create

        public static Time MaxValue()
        {
            return FromTotalMilliseconds(MaxMilliseconds);
        }

        public static Time FromMilliseconds(double milliseconds)
        {
            return FromTotalMilliseconds(milliseconds);
        }

        private static Time FromDateTime(DateTime dt)
        {
            return new Time { Hours = dt.Hour, Minutes = dt.Minute, Seconds = dt.Second, Milliseconds = dt.Millisecond };
        }

        private static Time FromTotalMilliseconds(double milliseconds)
        {
            var total = (long)Math.Max(-MaxMilliseconds, Math.Min(MaxMilliseconds, Math.Round(milliseconds)));
            return new Time
            {
                Hours = (int)(total / 3600000),
                Minutes = (int)(total / 60000 % 60),
                Seconds = (int)(total / 1000 % 60),
                Milliseconds = (int)(total % 1000)
            };
        }

        public Time AddSeconds(double seconds)
        {
            return FromTotalMilliseconds(TotalMilliseconds + seconds * 1000);
        }

        public Time AddMinutes(double minutes)
        {
            return AddSeconds(minutes * 60);
        }

        public Time AddHours(double hours)
        {
            return AddSeconds(hours * 3600);
        }

        #endregion

        #region Compare

        public bool IsAfter(Time time)
        {
            return TotalMilliseconds > time.TotalMilliseconds;
        }

        public bool IsBefore(DateTime dt)
        {
            return ToDateTime() < dt;
        }

        public bool IsAfter(DateTime dt)
        {
            return ToDateTime() > dt;
        }

        #endregion

        #region Convert

        /// <summary>
        /// Der Zeitpunkt ab heute Mitternacht; jenseits von DateTime.MaxValue wird DateTime.MaxValue geliefert.
        /// </summary>
        public DateTime ToDateTime()
        {
            var today = DateTime.Today;
            var ticks = TotalMilliseconds * TimeSpan.TicksPerMillisecond;
            if (ticks > DateTime.MaxValue.Ticks - today.Ticks) return DateTime.MaxValue;
            if (ticks < -today.Ticks) return DateTime.MinValue;
            return today.AddTicks(ticks);
        }

        public TimeSpan ToTimeSpan()
        {
            return TimeSpan.FromTicks(TotalMilliseconds * TimeSpan.TicksPerMillisecond);
        }

        /// <summary>
        /// Zeitspanne von jetzt bis zu diesem Zeitpunkt (als Timer-Intervall); negativ, wenn er schon vorbei ist.
        /// </summary>
        public TimeSpan GetRange()
        {
            return ToDateTime() - DateTime.Now;
        }

        /// <summary>
        /// Zeitspanne bis zum nächsten Eintreten dieser Uhrzeit: heute, oder morgen wenn sie heute schon vorbei ist.
        /// </summary>
        public TimeSpan GetRangeTotal()
        {
            var now = DateTime.Now;
            var next = now.Date.AddMilliseconds(((TotalMilliseconds % 86400000) + 86400000) % 86400000);
            if (next <= now) next = next.AddDays(1);
            return next - now;
        }

        public override string ToString()
        {
            return $"{Hours:d2}:{Minutes:d2}:{Seconds:d2}";
        }

        #endregion

        #region Timer

        /// <summary>
        /// Startet den Timer, der zum Zeitpunkt <see cref="TimeEvent"/> auslöst. Ein vergangener Zeitpunkt löst nichts aus.
        /// </summary>
        public void Activate()
        {
            if (_timer == null)
            {
                _timer = new Timer { AutoReset = false };
                _timer.Elapsed += TimerOnElapsed;
            }
            _timer.Stop();
            Arm();
        }

        private void Arm()
        {
            var range = GetRange();
            if (range <= TimeSpan.Zero || ToDateTime() == DateTime.MaxValue) return;
            // Timer-Intervalle sind auf int.MaxValue ms begrenzt; längere Spannen werden in Schritten gewartet.
            _timer.Interval = Math.Max(1, Math.Min(range.TotalMilliseconds, int.MaxValue));
            _timer.Start();
        }

        private void TimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (ToDateTime() > DateTime.Now)
                {
                    Arm();
                    return;
                }
                TimeEvent?.Invoke(this);
            }
            catch (Exception ex)
            {
                ClassLogger.Warn(ex);
            }
        }

        public void Dispose()
        {
            if (_timer == null) return;
            _timer.Stop();
            _timer.Elapsed -= TimerOnElapsed;
            _timer.Dispose();
            _timer = null;
        }

        #endregion
    }
}
