/*
 * Holds one snapshot of a screen's display state for a console view. It covers the window and
 * connection state, the portal, Mandant and screen identity, and download progress and timing per
 * file and in total. It also holds version, update and reboot settings, and a log text. The
 * properties are independent values with defaults, and only Log enforces a rule: it keeps at most
 * the newest 50000 characters. The class is marked serializable, so the whole snapshot can travel
 * as one object.
 */
using System;

namespace dalvilio.Extern.Objects
{
    [Serializable]
    public class ConsoleGuiSettings
    {
        public Status.FrontState Sichtstatus { get; set; } = Status.FrontState.IsInBackground;

        public Status.ConnectionState Verbindungsstatus { get; set; } = Status.ConnectionState.NoConnection;

        public string Portalname { get; set; } = string.Empty;

        public string Portaladresse { get; set; } = string.Empty;

        public string Mandantname { get; set; } = string.Empty;

        public Guid Mandantid { get; set; } = Guid.Empty;

        public string Bildschirmname { get; set; } = string.Empty;

        public Guid Bildschirmkennung { get; set; } = Guid.Empty;

        /// <summary>
        /// The four download spans start at TimeSpan.FromSeconds(0.0), which equals TimeSpan.Zero,
        /// and nothing here keeps them in step with the byte counts below.
        /// </summary>
        public TimeSpan DownloadzeitvergangenFile { get; set; } = TimeSpan.FromSeconds(0.0);

        public TimeSpan DownloadzeitVerbleibendFile { get; set; } = TimeSpan.FromSeconds(0.0);

        public TimeSpan DownloadzeitVergangenGesamt { get; set; } = TimeSpan.FromSeconds(0.0);

        public TimeSpan DownloadzeitVerbleibendGesamt { get; set; } = TimeSpan.FromSeconds(0.0);

        public double AktuelleDownloadrate { get; set; }

        /// <summary>
        /// This and the other DateTime defaults take the local time at which the object is
        /// constructed, not the time of first read.
        /// </summary>
        public DateTime AktuelleZeit { get; set; } = DateTime.Now;

        public long AktuellHeruntergeladenFile { get; set; }

        public long AktuellHeruntergeladenGesamt { get; set; }

        public string AktuellFilename { get; set; } = string.Empty;

        public long GroesseFile { get; set; }

        public long GroesseGesamt { get; set; }

        public double Downloadgeschwindigkeit { get; set; }

        public string GeschwindigkeitEinheit { get; set; } = "KB/sec";

        public long AnzahlFiles { get; set; }

        public long AnzahlFilesFertig { get; set; }

        public long BildschirmVersionsnummer { get; set; }

        public DateTime PlayerStartTime { get; set; } = DateTime.Now;

        /// <summary>
        /// Laufzeit, AutoUpdateTime and RebootTime default to TimeSpan.MinValue rather than zero,
        /// so an unassigned span can be told apart from a zero one.
        /// </summary>
        public TimeSpan Laufzeit { get; set; } = TimeSpan.MinValue;

        public string Versionsnummer { get; set; } = string.Empty;

        public string Releasetype { get; set; } = string.Empty;

        public TimeSpan AutoUpdateTime { get; set; } = TimeSpan.MinValue;

        public DateTime LastCheckUpdate { get; set; } = DateTime.Now;

        public DateTime LastCheckUpdateCheck { get; set; } = DateTime.Now;

        public DateTime LastCheckUpdateError { get; set; } = DateTime.Now;

        public TimeSpan RebootTime { get; set; } = TimeSpan.MinValue;

        public string WebEngine { get; set; } = string.Empty;

        private const int LogLength = 50000;

        /// <summary>
        /// _log has no initializer, so Log reads null until the first assignment.
        /// </summary>
        private string _log;
        public string Log {
            get {
                return _log;
            }
            set {
                var temp = value;

                // Only the tail is kept: a 50010-character value gives Substring(10), which drops
                // the oldest 10 characters and leaves exactly 50000.
                if (temp.Length > LogLength)
                {
                    temp = temp.Substring(temp.Length - LogLength);
                }

                _log = temp;
            }
        }

        public bool AutoUpdate { get; set; }

        public bool IsProxyEnabled { get; set; }

        public bool RebootEnabled { get; set; }
    }
}
