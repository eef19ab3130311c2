/*
 * Builds, on first use, one shared object holding the player's base folders: a config folder under
 * local application data, a root folder under the user's personal folder, and the executable's
 * folder. Its constructor loads the PlayerConfig settings and copies the embedded NLog config into
 * the config folder when no such file exists. Unless OverridePaths is set, it then rewrites and
 * saves the configured roots. NlogConfig must be assigned before WriteNlog runs, since WriteNlog
 * writes to that path.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using dalvilio.IOEx;
using dalvilio.Settings.Configuration;
using NLog;

namespace dalvilio.PlayerLib {
    public class PlayerPaths {
        private static volatile PlayerPaths _instance;
		private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger ();
		
		private string _ConfigPathfield = string.Empty;
        private string _ExecutePathfield = string.Empty;
        private string _Rootfield = string.Empty;
        private string _NlogConfigfield = string.Empty;
        
        private PlayerPaths() {
			ConfigPath = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), "dalvilio" );
			Root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "dalvilioplayer");
            ExecutePath = Path.GetDirectoryName( Application.ExecutablePath );
			// Settings are loaded here because the OverridePaths check below reads them.
			Config<PlayerConfig>.Settings.Load();
			NlogConfig = Path.Combine( ConfigPath, "Nlog.config" );
		
			WriteNlog();

			// Unless OverridePaths is set, every root is reset to a subfolder of Root and saved,
			// replacing whatever paths the config held. For example, Root "…\dalvilioplayer" gives
			// ContentRoot "…\dalvilioplayer\content".
			if ( !Config<PlayerConfig>.Settings.PlayerSettings.OverridePaths ) {
				Config<PlayerConfig>.Settings.PlayerSettings.ContentRoot = Path.Combine(Root, "content");
				Config<PlayerConfig>.Settings.PlayerSettings.ApplicationRoot = Path.Combine(Root, "app");
				Config<PlayerConfig>.Settings.PlayerSettings.PlaylistRoot = Path.Combine( Root, "playlists" );
				Config<PlayerConfig>.Settings.PlayerSettings.TempRoot = Path.Combine( Root, "temp" );
				Config<PlayerConfig>.Settings.PlayerSettings.PluginRoot = Path.Combine( Root, "Plugins" );
				Config<PlayerConfig>.Settings.PlayerSettings.LogRoot = Path.Combine( Root, "LOG" );
				Config<PlayerConfig>.Settings.Save();
			}
		}

		/// <summary>
		/// Reads the embedded NLog config in full but writes it only when no file exists at
		/// NlogConfig, so an existing file is left as it is; any error is logged and swallowed.
		/// </summary>
		private void WriteNlog () {
			try {
				Assembly assm = Assembly.GetExecutingAssembly ();
				string respath = ResourceManager.GetEmbeddedResourceString ("Resources.NLog.config" );
				using ( Stream resFilestream = assm.GetManifestResourceStream ( respath ) ) {
					using ( StreamReader sr = new StreamReader ( resFilestream ) ) {
						string result = sr.ReadToEnd ();
						if ( !File.Exists ( NlogConfig ) ) {
							File.WriteAllText ( NlogConfig , result );
                    }}}
            }
			catch ( Exception ex ) {
				ClassLogger.Error (ex);
		}	}

		/// <summary>
		/// The first access runs the whole constructor, including the config load, the file write
		/// and the settings save.
		/// </summary>
		public static PlayerPaths Instance {
			get {
				if (_instance == null) {
						if (_instance == null) {
							_instance = new PlayerPaths();
				}	}
				return _instance;
		}	}

		public string ConfigPath {
			get { return this._ConfigPathfield; }
			// These setters assign only when the value differs and have no other side effect.
			set { if ( value != this._ConfigPathfield ) { this._ConfigPathfield = value; }}
		}

		public string ExecutePath {
			get { return this._ExecutePathfield; }
			set { if ( value != this._ExecutePathfield ) { this._ExecutePathfield = value; }}
		}
		
		public string Root {
			get { return this._Rootfield; }
			set { if ( value != this._Rootfield ) { this._Rootfield = value; }}
		}
		
		public string NlogConfig {
			get { return this._NlogConfigfield; }
			set { if ( value != this._NlogConfigfield ) { this._NlogConfigfield = value; }}
		}
	}
}
