using System;
using System.Diagnostics;
using System.IO;
using NLog;

namespace dalvilio.PlayerLib
{
    public static class Functionality
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Starts dalvilio.Player.Restart.exe from exeDir; it waits for the player to end and starts
        /// it again.
        /// </summary>
        public static void RestartApplication(string exeDir)
        {
            try
            {
                var restarter = Path.Combine(exeDir, "dalvilio.Player.Restart.exe");
                ClassLogger.Info("Restart application with {0}", restarter);
                // Started directly, not through the shell, and without a console window; the
                // working directory is exeDir so the restarter runs from the player's folder.
                Process.Start(new ProcessStartInfo(restarter)
                {
                    WorkingDirectory = exeDir,
                    UseShellExecute = false,
                    CreateNoWindow = true
                });
            }
            catch (Exception ex)
            {
                // A missing or failing restarter is only logged; the player keeps running and is
                // not restarted.
                ClassLogger.Error(ex, "Restart failed");
            }
        }
    }
}
