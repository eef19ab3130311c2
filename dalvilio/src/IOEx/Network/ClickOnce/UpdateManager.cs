using System;
using System.Deployment.Application;
using System.Threading;
using NLog;

namespace dalvilio.IOEx.Network.ClickOnce
{
    /// <summary>
    /// Sucht über ClickOnce nach einer neuen Version der Anwendung, auf Anfrage (Update) und bei
    /// AutoUpdate täglich zur UpdateTime (StartUpdate). Eine geladene Version wird durch einen
    /// Neustart der Anwendung aktiv.
    /// </summary>
    public class UpdateManager
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private static readonly object SyncRoot = new object();
        private static volatile UpdateManager _instance;

        private readonly object _updateLock = new object();
        private Timer _timer;
        private bool _updating;

        private UpdateManager()
        {
        }

        public static UpdateManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                            _instance = new UpdateManager();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Tageszeit der täglichen Prüfung.
        /// </summary>
        public TimeSpan UpdateTime { get; set; }

        public bool AutoUpdate { get; set; }

        /// <summary>
        /// Startet die tägliche Prüfung zur UpdateTime.
        /// </summary>
        public void StartUpdate(string kennung)
        {
            var now = DateTime.Now;
            var next = DateTime.Today + UpdateTime;
            if (next <= now)
            {
                next = next.AddDays(1);
            }

            Logger.Info("Nächste Updateprüfung: {0}", next);
            _timer?.Dispose();
            _timer = new Timer(state =>
            {
                if (AutoUpdate)
                {
                    Update(kennung);
                }
            }, null, next - now, TimeSpan.FromDays(1));
        }

        /// <summary>
        /// Prüft im Hintergrund auf eine neue Version, lädt sie und startet die Anwendung neu.
        /// </summary>
        public void Update(string kennung)
        {
            ThreadManager.Execute(() =>
            {
                if (!ApplicationDeployment.IsNetworkDeployed)
                {
                    Logger.Info("Anwendung ist nicht über ClickOnce installiert, kein Update");
                    return;
                }

                lock (_updateLock)
                {
                    if (_updating) return;
                    _updating = true;
                }

                try
                {
                    var deployment = ApplicationDeployment.CurrentDeployment;
                    var info = deployment.CheckForDetailedUpdate(false);
                    if (!info.UpdateAvailable)
                    {
                        Logger.Info("Kein Update vorhanden ({0}), Kennung {1}", deployment.CurrentVersion, kennung);
                        return;
                    }

                    Logger.Warn("Update {0} -> {1} wird geladen, Kennung {2}", deployment.CurrentVersion, info.AvailableVersion, kennung);
                    if (deployment.Update())
                    {
                        Logger.Warn("Update geladen, Anwendung wird neu gestartet");
                        Restart();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Fehler beim Update");
                }
                finally
                {
                    lock (_updateLock)
                    {
                        _updating = false;
                    }
                }
            });
        }

        /// <summary>
        /// Startet die neue Version über ClickOnce und beendet diese Anwendung; das Schließen des
        /// Hauptfensters räumt dabei auf.
        /// </summary>
        public static void Restart()
        {
            System.Windows.Forms.Application.Restart();
            var app = System.Windows.Application.Current;
            app?.Dispatcher.BeginInvoke(new Action(() => app.Shutdown()));
        }
    }
}
