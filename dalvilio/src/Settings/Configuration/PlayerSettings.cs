using dalvilio.Extern.Objects;
using dalvilio.SystemEx;
using System;
using System.IO;

namespace dalvilio.Settings.Configuration
{
    /// <summary>
    /// Paths and switches of the player. The paths default to subfolders of
    /// Documents\dalvilioplayer, as PlayerPaths sets them unless OverridePaths is set.
    /// </summary>
    public class PlayerSettings
    {
        /// <summary>
        /// Personal is the user's Documents folder. It is computed once when the type is first
        /// used.
        /// </summary>
        private static readonly string StdRoot = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "dalvilioplayer");

        #region Pfade
        /// <summary>
        /// Public fields: XmlSerializer writes them, and values from a loaded file replace these
        /// defaults.
        /// </summary>
        public string Root = StdRoot;
        public string ApplicationRoot = System.IO.Path.Combine(StdRoot, "app");
        public string CefRoot = System.IO.Path.Combine(StdRoot, "cef");
        public string ContentRoot = System.IO.Path.Combine(StdRoot, "content");
        public string LogRoot = System.IO.Path.Combine(StdRoot, "LOG");
        public string PlaylistRoot = System.IO.Path.Combine(StdRoot, "playlists");
        public string PluginRoot = System.IO.Path.Combine(StdRoot, "Plugins");
        public string TempRoot = System.IO.Path.Combine(StdRoot, "temp");
        public bool OverridePaths = false;
        #endregion

        #region Service
        public string PlayerServiceUrl = string.Empty;
        public bool UsePlayerServiceUrl = false;
        public string TimeSyncUrl = string.Empty;
        public bool SyncTime = false;
        /// <summary>The display's local control agent (RdcManager, BildschirmzeitenManager).</summary>
        public string RdcUrl = "http://127.0.0.1:37001/rdc";
        public Guid ForceKennung = Guid.Empty;
        public bool UseForceKennung = false;
        public bool UseOffline = false;
        public bool NoDownload = false;
        public int Versionsnummer = 0;
        public bool UseForceVersionsnummer = false;
        public int CurrentBildschirmVersion = 0;
        #endregion

        #region Anzeige
        public bool HideMouse = true;
        public bool HookEnabled = true;
        public bool UseTopMost = false;
        public bool UseSystemBackground = false;
        public bool UseBgi = false;
        public bool UseAdhoc = true;
        public bool ShowN24ActTime = true;
        public bool UseVideoRender = false;
        public string VideoRender = string.Empty;
        public SpotSettings SpotSettings = new SpotSettings();
        #endregion

        #region Neustart und Herunterfahren
        public bool UseReboot = false;
        /// <summary>
        /// Hours = 3, the other members keep their defaults.
        /// </summary>
        public Time RebootTime = new Time { Hours = 3 };
        public bool UseShutDown = false;
        public bool ShutDownOnlyAfterMinutes = false;
        public int ShutDownMinutes = 15;
        #endregion

        /// <summary>
        /// Without UseVideoRender the renderer follows the OS: "media" (WPFMediaKit) on Windows XP,
        /// "win" (MediaElement) elsewhere; an empty configured value gets the same default.
        /// </summary>
        public void CheckVideoRender()
        {
            // With UseVideoRender false, even a configured VideoRender is replaced, and the next
            // Save writes the replacement to the file.
            if (!UseVideoRender || string.IsNullOrEmpty(VideoRender))
            {
                VideoRender = OsInformation.GetOsName() == "Windows XP" ? "media" : "win";
            }
        }
    }
}
