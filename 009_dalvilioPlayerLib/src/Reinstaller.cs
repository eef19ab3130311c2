using System;
using System.Deployment.Application;
using NLog;

namespace dalvilio.PlayerLib
{
    /// <summary>
    /// Installs a newer ClickOnce version of the player when the deployment server offers one.
    /// </summary>
    public static class Reinstaller
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        public static InstallStatus CheckForUpdates(bool exitAppOnSuccess)
        {
            try
            {
                // Outside ClickOnce there is nothing to install.
                if (!ApplicationDeployment.IsNetworkDeployed) return InstallStatus.NoUpdates;

                var deployment = ApplicationDeployment.CurrentDeployment;
                UpdateCheckInfo info = deployment.CheckForDetailedUpdate();
                if (!info.UpdateAvailable) return InstallStatus.NoUpdates;

                ClassLogger.Info("Install version {0}", info.AvailableVersion);
                try
                {
                    deployment.Update();
                }
                catch (Exception ex)
                {
                    ClassLogger.Error(ex, "Reinstall failed");
                    return InstallStatus.FailedReinstall;
                }

                if (exitAppOnSuccess) System.Windows.Forms.Application.Restart();
                return InstallStatus.Success;
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
                return InstallStatus.NoUpdates;
            }
        }
    }
}
