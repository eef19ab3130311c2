using System;
using System.Deployment.Application;
using System.IO;
using NLog;

namespace dalvilio.IOEx.Network.ClickOnce
{
    /// <summary>
    /// ClickOnce hält neben der laufenden Version die vorige im Anwendungsspeicher. Deren Ordner
    /// liegen neben dem der laufenden Version und heißen bis auf Version und Hash gleich
    /// (&lt;name&gt;_&lt;token&gt;_&lt;version&gt;_&lt;hash&gt;).
    /// </summary>
    public static class ClearCache
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public static void ClearOldVersions()
        {
            try
            {
                if (!ApplicationDeployment.IsNetworkDeployed)
                {
                    return;
                }

                var current = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
                var parts = current.Name.Split('_');
                if (parts.Length < 3 || current.Parent == null)
                {
                    return;
                }

                foreach (var dir in current.Parent.GetDirectories(parts[0] + "_" + parts[1] + "_*"))
                {
                    if (string.Equals(dir.FullName, current.FullName, StringComparison.OrdinalIgnoreCase)) continue;
                    try
                    {
                        Logger.Info("Alte Version wird gelöscht: {0}", dir.FullName);
                        dir.Delete(true);
                    }
                    catch (Exception ex)
                    {
                        Logger.Warn(ex, "Alte Version konnte nicht gelöscht werden: {0}", dir.FullName);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
    }
}
