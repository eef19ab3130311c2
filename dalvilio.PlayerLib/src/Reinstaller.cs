using System;
using System.Deployment.Application;
using dalvilio.IOEx.Network.ClickOnce;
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

                // The installed version starts now; without exitAppOnSuccess the caller ends this one.
                if (exitAppOnSuccess) UpdateManager.Restart();
                else System.Windows.Forms.Application.Restart();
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
