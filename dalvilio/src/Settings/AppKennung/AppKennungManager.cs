using System;
using System.IO;
using System.Xml.Linq;
using dalvilio.Settings.Configuration;
using dalvilio.SystemEx;
using NLog;

namespace dalvilio.Settings.AppKennung
{
    /// <summary>
    /// Die Kennung (Identität) des Players. Sie wird mit der Hardware-Kennung des Rechners und dem
    /// Registrierungsstand in LocalApplicationData\dalvilio\&lt;AppName&gt;.kennung gehalten und auf
    /// dem Bildschirm gezeigt, bis der Playerservice den Player registriert hat (SetRegistered).
    /// </summary>
    public static class AppKennungManager
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private static readonly object SyncRoot = new object();

        private static string _file;
        private static string _hardwareId = string.Empty;
        private static bool _registered;

        public static Guid Kennung { get; private set; }

        public static bool IsKennungVisible { get; private set; }

        /// <summary>
        /// fileBased: die Kennung aus der Datei gilt, sonst die übergebene (aus der Konfiguration).
        /// withHardwareCheck: stammt die gespeicherte Kennung von einem anderen Rechner (z.B. ein
        /// kopiertes Image), wird eine neue erzeugt. Eine neue Kennung ist nicht registriert.
        /// </summary>
        public static void Init(string appName, Guid kennung, bool withHardwareCheck, bool fileBased)
        {
            lock (SyncRoot)
            {
                _file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "dalvilio", appName + ".kennung");
                // Load also sets _hardwareId and _registered from the file or clears them, so it
                // must run before the hardware check and the comparison below.
                var stored = Load();
                var neu = fileBased ? stored : kennung;

                if (withHardwareCheck)
                {
                    var hardwareId = HardWareId.GenerateMachineIdentification();
                    // An empty stored hardware id, on first run or with an unreadable file, is
                    // taken as no change.
                    if (!string.IsNullOrEmpty(_hardwareId) && _hardwareId != hardwareId)
                    {
                        Logger.Warn("Hardware hat sich geändert, neue Kennung wird erzeugt");
                        neu = Guid.Empty;
                    }
                    // The current id replaces the stored one and is written by Save below.
                    _hardwareId = hardwareId;
                }

                // Empty means no usable Kennung: no or unreadable file with fileBased, an empty
                // configured value, or changed hardware.
                if (neu == Guid.Empty)
                {
                    neu = Guid.NewGuid();
                }

                // A registration carries over only when the Kennung is the one read from the file.
                if (neu != stored)
                {
                    _registered = false;
                }

                Kennung = neu;
                Save();
                Logger.Info("Kennung {0} - registriert: {1}", Kennung, _registered);
            }

            // Runs outside the lock; the window is opened on the UI thread.
            if (!_registered)
            {
                ShowKennung();
            }
        }

        /// <summary>
        /// Erzeugt eine neue, nicht registrierte Kennung und setzt sie in die Konfiguration, damit
        /// ein folgendes Speichern sie enthält.
        /// </summary>
        public static void Reset()
        {
            lock (SyncRoot)
            {
                Kennung = Guid.NewGuid();
                _registered = false;
                Config<PlayerConfig>.Settings.SystemInfoSettings.AppKennung = Kennung;
                Save();
                Logger.Warn("Neue Kennung {0}", Kennung);
            }
        }

        public static void SetRegistered()
        {
            lock (SyncRoot)
            {
                // Avoids rewriting the file when nothing changes.
                if (_registered) return;
                _registered = true;
                Save();
                Logger.Info("Kennung {0} registriert", Kennung);
            }
        }

        public static void ToggleKennung()
        {
            if (IsKennungVisible)
            {
                HideKennung();
            }
            else
            {
                ShowKennung();
            }
        }

        public static void HideKennung()
        {
            IsKennungVisible = false;
            ThreadManager.OnUi(() => KennungWindow.CloseKennung());
        }

        private static void ShowKennung()
        {
            IsKennungVisible = true;
            // Captured now, so the window shows the Kennung of this call even if it changes before
            // the UI thread runs.
            var kennung = Kennung;
            ThreadManager.OnUi(() => KennungWindow.ShowKennung(kennung));
        }

        private static Guid Load()
        {
            _hardwareId = string.Empty;
            _registered = false;
            try
            {
                if (!File.Exists(_file)) return Guid.Empty;
                var root = XDocument.Load(_file).Root;
                _hardwareId = (string)root.Element("HardwareId") ?? string.Empty;
                // "Registred" must match the name Save writes, or the registration is read as
                // false.
                _registered = (bool?)root.Element("Registred") ?? false;
                // A missing Kennung element throws here after _hardwareId and _registered were
                // already read; the catch then gives Empty, and Init makes a new, unregistered
                // Kennung.
                return Guid.Parse((string)root.Element("Kennung"));
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Kennung konnte nicht gelesen werden");
                return Guid.Empty;
            }
        }

        private static void Save()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_file));
                new XElement("Kennung",
                    new XElement("Kennung", Kennung),
                    new XElement("HardwareId", _hardwareId),
                    new XElement("Registred", _registered)).Save(_file);
            }
            catch (Exception ex)
            {
                // Only logged: the Kennung stays in memory, and the next Init cannot read it back.
                Logger.Error(ex, "Kennung konnte nicht gespeichert werden");
            }
        }
    }
}
