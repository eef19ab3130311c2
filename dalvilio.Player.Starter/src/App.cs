using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using dalvilio.IOEx.Network;
using dalvilio.PlayerLib;
using dalvilio.PlayerLib.Display;
using NLog;
using NLog.Config;

namespace dalvilio.Player.Starter
{
    /// <summary>
    /// Start des Players: WPF-Anwendung mit dem Vollbildfenster, das DisplayManager.Instance.Content
    /// zeigt. Schließt das Fenster, wird die Anwendung über ExitApplication beendet.
    /// </summary>
    public class App : Application
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        [STAThread]
        public static void Main()
        {
            new App().Run();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            ThreadManager.Init(TaskScheduler.FromCurrentSynchronizationContext());

            // PlayerPaths loads the configuration, sets the folders and writes the Nlog.config of
            // the config folder, which the logging then reads.
            var paths = PlayerPaths.Instance;
            NlogUtil.SetNlog();
            if (File.Exists(paths.NlogConfig))
            {
                LogManager.Configuration = new XmlLoggingConfiguration(paths.NlogConfig);
            }

            var connectivity = Connectivity.Instance;

            var window = new MainWindow();
            DisplayManager.Instance.AppMainWindow = window;
            DisplayManager.Instance.WindowSize = new Size(window.Width, window.Height);
            ClsApplicationManager.Instance.ShowConnectionLamp += (sender, show) => ThreadManager.OnUi(() => window.ShowConnectionLamp(show));

            ClsApplicationManager.Instance.InitApplication();

            window.SetContent(DisplayManager.Instance.Content);
            // A close that does not come from ExitApplication (Alt+F4, logoff) ends the player
            // the same way.
            window.Closed += (sender, args) =>
            {
                if (!ClsApplicationManager.Instance.IsExiting)
                {
                    ClsApplicationManager.Instance.ExitApplication();
                }
            };
            window.Show();
            ClassLogger.Info("Hauptfenster angezeigt");
        }
    }
}
