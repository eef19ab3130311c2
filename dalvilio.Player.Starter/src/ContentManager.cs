using System;
using System.Deployment.Application;
using System.IO;
using System.Linq;
using dalvilio.PlayerLib;
using dalvilio.Settings.Configuration;
using NLog;

namespace dalvilio.Player.Starter
{
    /// <summary>
    /// Räumt die Ordner des Players auf: Inhalte, die kein geladener Plan mehr nennt, entpackte
    /// Spot-Ordner ohne ihr Archiv und alte Logdateien; legt den Player in den Autostart.
    /// </summary>
    public class ContentManager
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();
        private static readonly object SyncRoot = new object();
        private static volatile ContentManager _instance;

        /// <summary>
        /// Logdateien, die länger nicht geschrieben wurden, werden gelöscht.
        /// </summary>
        private static readonly TimeSpan LogAlter = TimeSpan.FromDays(30);

        private ContentManager()
        {
        }

        public static ContentManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                            _instance = new ContentManager();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Ein Spot-Archiv (name.xap) wird in den Ordner "name" daneben entpackt. Ein solcher Ordner,
        /// dessen Archiv nicht mehr da ist, ist ein Rest und wird gelöscht; "Navigation" bleibt.
        /// </summary>
        public void CheckOldDirectorys()
        {
            try
            {
                var root = Config<PlayerConfig>.Settings.PlayerSettings.ContentRoot;
                if (string.IsNullOrEmpty(root) || !Directory.Exists(root)) return;

                foreach (var dir in Directory.GetDirectories(root))
                {
                    if (string.Equals(Path.GetFileName(dir), "Navigation", StringComparison.OrdinalIgnoreCase)) continue;
                    if (File.Exists(dir + ".xap")) continue;

                    ClassLogger.Info("Alter Inhaltsordner wird gelöscht: {0}", dir);
                    Directory.Delete(dir, true);
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler beim Löschen alter Inhaltsordner");
            }
        }

        public void ClearOldLogFiles(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path) || !Directory.Exists(path)) return;

                var grenze = DateTime.Now - LogAlter;
                foreach (var file in new DirectoryInfo(path).GetFiles("*", SearchOption.AllDirectories))
                {
                    if (file.LastWriteTime >= grenze) continue;
                    try
                    {
                        file.Delete();
                    }
                    catch (Exception ex)
                    {
                        ClassLogger.Warn(ex, "Logdatei {0} konnte nicht gelöscht werden", file.FullName);
                    }
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler beim Löschen alter Logdateien");
            }
        }

        /// <summary>
        /// Löscht die Dateien in path, die kein geladener Plan mehr nennt. Ohne geladenen Plan
        /// bleibt alles liegen.
        /// </summary>
        public void ClearPathFromOldFiles(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path) || !Directory.Exists(path)) return;

                var used = PlaylistManager.Instance.GetAllFiles()
                    .Concat(PlaylistManager.Instance.GetAllNavigation())
                    .Select(x => Path.GetFileName(x.Replace('\\', '/')))
                    .ToList();
                if (used.Count == 0)
                {
                    ClassLogger.Info("Keine Pläne geladen, {0} wird nicht aufgeräumt", path);
                    return;
                }

                foreach (var file in Directory.GetFiles(path))
                {
                    if (used.Contains(Path.GetFileName(file), StringComparer.OrdinalIgnoreCase)) continue;
                    try
                    {
                        ClassLogger.Info("Nicht mehr verwendete Datei wird gelöscht: {0}", file);
                        File.Delete(file);
                    }
                    catch (Exception ex)
                    {
                        ClassLogger.Warn(ex, "Datei {0} konnte nicht gelöscht werden", file);
                    }
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler beim Aufräumen von {0}", path);
            }
        }

        /// <summary>
        /// Legt eine Verknüpfung in den Autostart-Ordner: bei einer ClickOnce-Installation auf deren
        /// Adresse (so startet immer die aktuelle Version), sonst auf die Programmdatei.
        /// </summary>
        public void CopyToAutostart()
        {
            try
            {
                var ziel = ApplicationDeployment.IsNetworkDeployed
                    ? ApplicationDeployment.CurrentDeployment.UpdateLocation.AbsoluteUri
                    : new Uri(System.Windows.Forms.Application.ExecutablePath).AbsoluteUri;
                var name = Path.GetFileNameWithoutExtension(System.Windows.Forms.Application.ExecutablePath);
                var link = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Startup), name + ".url");

                File.WriteAllText(link, "[InternetShortcut]\r\nURL=" + ziel + "\r\n");
                ClassLogger.Info("Autostart: {0} -> {1}", link, ziel);
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler beim Kopieren in den Autostart");
            }
        }
    }
}
