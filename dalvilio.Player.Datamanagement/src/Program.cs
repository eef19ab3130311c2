using System;
using System.IO;
using System.Threading;
using System.Windows.Threading;
using dalvilio.Extern.Communication;
using dalvilio.Settings.Configuration;
using NLog;

namespace dalvilio.Player.Datamanagement
{
    /// <summary>
    /// Start of the hidden data manager process the Starter runs. It lives until the player sends
    /// Close over the pipe.
    /// </summary>
    public class Program
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// DataManager is created on the main thread, whose dispatcher loop drives the download
        /// watchdog; the loop ends when DataManager raises Close. The data manager runs no UI work,
        /// so ThreadManager needs no UI scheduler.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            var healthCheck = new HealthCheck("dalvilio.DataManager", 30);
            try
            {
                Config<PlayerConfig>.Settings.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "dalvilio"));
                NlogUtil.SetNlog();
                var dispatcher = Dispatcher.CurrentDispatcher;
                Thread.CurrentThread.Name = "DSB2.Datamanager.Main";
                healthCheck.StartService();
                var frame = new DispatcherFrame();
                DataManager.Instance.Close += (sender, closed) => dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => frame.Continue = false));
                ClassLogger.Info("Datamanager gestartet");
                Dispatcher.PushFrame(frame);
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
            finally
            {
                healthCheck.StopService();
                ClassLogger.Info("Datamanager beendet");
            }
        }
    }
}
