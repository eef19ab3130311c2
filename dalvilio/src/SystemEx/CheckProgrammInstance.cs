/*
 * Periodically supervises a main program and a list of further programs on a dispatcher timer.
 * Start checks that the main program has a name and an executable, discards any previous timer and
 * then ticks every CheckTime. On each tick the main program is asked whether it needs handling; if
 * so, every further program is handled first and the main program last, and then Checked is
 * raised. Stop detaches and drops the timer, and the finalizer calls it as well. Configuration has
 * to be set before Start, because the interval is copied only there.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace dalvilio.SystemEx
{
    public class CheckProgrammInstance
    {
        /// <summary>
        /// Null until Start succeeds and again after Stop. Holding the reference lets Stop unhook
        /// the handler from the same timer instance.
        /// </summary>
        private DispatcherTimer _timer;

        /// <summary>
        /// Welche Anwendung soll überprüft werden.
        /// </summary>
        public CheckProgrammProgrammInfo CheckMainProgramm { get; set; }

        /// <summary>
        /// Weitere zu überwachende Programme
        /// </summary>
        public List<CheckProgrammProgrammInfo> CheckProgramms
        { get { return _CheckProgramms; } set { _CheckProgramms = value; }
        }

        private List<CheckProgrammProgrammInfo> _CheckProgramms = new List<CheckProgrammProgrammInfo>();

        /// <summary>
        /// Read only in Start, so a change takes effect at the next Start.
        /// </summary>
        private TimeSpan _CheckTime = TimeSpan.FromSeconds(30);
        /// <summary>
        /// Wie oft soll das zu prüfende Programm geprüft werden?
        /// </summary>
        public TimeSpan CheckTime
        { get { return _CheckTime; } set { _CheckTime = value; }
        }

        private int _MaxRamPercent = 10;

        /// <summary>
        /// Max verwendbar für den zu prüfenden Prozess
        /// </summary>
        public int MaxRamPercent
        { get { return _MaxRamPercent; } set { _MaxRamPercent = value; }
        }

        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        ~CheckProgrammInstance()
        {
            // Exceptions are logged and not rethrown, since an exception escaping a finalizer ends
            // the process.
            try
            {
                Stop();
            }
            catch (Exception exception)
            {
                logger.ErrorException("Fehler bei Destroy", exception);
            }
        }

        public CheckProgrammInstance()
        {
            CheckMainProgramm = null;
        }

        public void Start()
        {
            try
            {
                // A missing name or executable only logs a warning and returns before Stop, so any
                // timer that is already running stays untouched.
                if (CheckMainProgramm == null || String.IsNullOrEmpty(CheckMainProgramm.Name))
                {
                    logger.Warn("Name ist nicht gefüllt. Kann nicht geprüft werden.");
                    return;
                }

                if (CheckMainProgramm == null || String.IsNullOrEmpty(CheckMainProgramm.Executable))
                {
                    logger.Warn("Executable ist nicht gefüllt. Kann nicht geprüft werden.");
                    return;
                }

                // Stopping first means a second call to Start replaces the timer instead of
                // leaving two timers that both tick into TimerTick.
                Stop();
                // A DispatcherTimer raises Tick on the dispatcher of the thread that creates it,
                // so Start needs a thread with a running dispatcher, and TimerTick runs on that
                // thread.
                _timer = new DispatcherTimer();
                _timer.Interval = CheckTime;

                _timer.Tick += TimerTick;

                _timer.Start();
            }
            catch (Exception exception)
            {
                logger.ErrorException("Fehler bei Start", exception);
            }
        }

        public void Stop()
        {
            try
            {
                logger.Info("Stop");
                if (_timer != null)
                {
                    // Unhooking the handler before dropping the reference keeps the old timer from
                    // calling back into this instance.
                    _timer.Tick -= TimerTick;
                    _timer.Stop();
                    _timer = null;
                }
            }
            catch (Exception exception)
            {
                logger.ErrorException("Fehler bei Stop", exception);
            }
        }

        bool CheckRam()
        {
            var availableRam = SystemInfo.GetAvailableRamlong()/1024;
            var availableVirtualRam = SystemInfo.GetAvailableVirtualRamlong()/1024;
            var totalRam = SystemInfo.GetTotalRamlng()/1024;
            var totalVirtualRam = SystemInfo.GetTotalVirtualRamLong()/1024;
            logger.Info("RAM Available: {0}", availableRam);
            logger.Info("RAM TOTAL: {0}", totalRam);
            logger.Info("VIRTUAL Available: {0}", availableVirtualRam);
            logger.Info("VIRTUAL TOTAL: {0}", totalVirtualRam);

            long minimumRam = totalRam - (totalRam/100)*MaxRamPercent;
            var minimumVirtualRam = totalVirtualRam - (totalVirtualRam/100)*MaxRamPercent;
            logger.Info("Maximale Auslastung erlaubt: {0}", MaxRamPercent);
            logger.Info("Grenze RAM: {0}", minimumRam);
            logger.Info("Grenze VIRTUAL: {0}", minimumVirtualRam);

            var calculatedRam = (availableRam/totalRam)*100;
            var calculatedVirtualRam = (availableVirtualRam/totalVirtualRam)*100;

            if (calculatedRam > minimumRam || calculatedVirtualRam > minimumVirtualRam)
            {
                logger.Warn("Achtung es ist wenig Speicher verfügbar!");

                logger.Warn("Auslastung RAM frei: ({0}) {1} % von verfügbaren ({2}) {3} % ",
                    availableRam,
                    calculatedRam,
                    totalRam,100);
                logger.Warn("Auslastung VIRTUAL frei: ({0}) {1} % von verfügbaren ({2}) {3} % ",
                    availableVirtualRam,
                    calculatedVirtualRam,
                    totalVirtualRam, 100);

                return true;
            }

            return false;
        }

        private void TimerTick(object sender, EventArgs e)
        {
            try
            {
                // Only the main program's check decides here. When it returns true, the further
                // programs are handled in list order regardless of their own state, and they go
                // before the main program.
                if (CheckMainProgramm.CheckForHandling())
                {
                    foreach (var checkProgrammProgrammInfo in CheckProgramms)
                    {
                        checkProgrammProgrammInfo.Handle();
                    }

                    CheckMainProgramm.Handle();
                }

                // Raised after every tick that completes without an exception, whether or not
                // anything was handled. An exception skips this call, but the timer keeps running.
                OnChecked();
            }
            catch (Exception exception)
            {
                logger.ErrorException("Fehler bei TimerTick", exception);
            }
        }

        public delegate void CheckedHandler(object sender);

        public event CheckedHandler Checked;
        private void OnChecked()
        {
            // Copying the event to a local means a handler removed between the null check and the
            // call cannot cause a null invocation.
            var handler = Checked;
            if (handler != null)
            {
                handler(this);
            }
        }
    }
}
