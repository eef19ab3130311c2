/*
 * Keeps the loaded playlists, decides which one is active, and loads playlists and their class
 * configs from disk. Files under PlaylistRoot are read as JSON or XML and passed to AddPlaylist.
 * AddPlaylist hooks each playlist's exclusive start and end events to CheckForActPlaylist, which
 * makes the highest-Type playlist active through a forced SetPlaylist. SetPlaylist stops the
 * current playlist and hands the new one to DisplayManager. A dispatcher timer can send an active
 * Schaltung playlist back to that winner after FallbackSeconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Xml.Linq;
using dalvilio.Extensions;
using dalvilio.Extern.Playlist.Model;
using dalvilio.IOEx.Files;
using dalvilio.IOEx.Serializing;
using dalvilio.Media;
using dalvilio.PlayerLib.Display;
using dalvilio.Settings.Configuration;
using NLog;
using Directory = dalvilio.IOEx.Files.Directory;
using File = dalvilio.IOEx.Files.File;

namespace dalvilio.PlayerLib {
	public class PlaylistManager {
		private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger ();
		private static readonly object syncRoot = new object ();
		private static volatile PlaylistManager _instance;
		/// <summary>
		/// Held around the duplicate check and the add in AddPlaylist, and around Remove and Clear.
		/// </summary>
		private static readonly object llock = new object ();

	    private Playlist _playlistActfield;
	    // Bound to the UI dispatcher: the manager may first be created on the update thread, whose
	    // dispatcher never runs, and the fallback would then never fire.
	    private readonly DispatcherTimer _playlistFallBackTimer = new DispatcherTimer(DispatcherPriority.Normal, System.Windows.Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher);

		private List<Playlist> _Playlistsfield = new List<Playlist>();
		/// <summary>
		/// Maps a xap source string to the file loaded from the first .class file in the content
		/// folder named after that xap.
		/// </summary>
		private Dictionary<string, dalvilio.Media.File> _Configsfield = new Dictionary<string, dalvilio.Media.File>();
		
		private PlaylistManager () { }

		public static PlaylistManager Instance {
			get {
				if (_instance == null) {
						if (_instance == null) {
							_instance = new PlaylistManager();
				}	}
				return _instance;
				}
		}

		public List<Playlist> Playlists {
			get { return this._Playlistsfield; }
			set {
				if ( value != this._Playlistsfield ) { this._Playlistsfield = value; }
			}
		}

		public Playlist PlaylistAct {
			get { return this._playlistActfield; }
			set {
				if (value != this._playlistActfield) {
					ClassLogger.Info ("PlaylistAct changed: {0}", value.DynamicName);
					this._playlistActfield = value;
				}
			}
		}

		public Dictionary<string, dalvilio.Media.File> Configs {
			get { return _Configsfield; }
			set { _Configsfield = value; }
		}

		public Playlist TakeActualPlaylist(List<Playlist> pPlaylists) {
			Playlist res;
			try {
				// Picks the first playlist whose Type equals the largest Type in the list, so when
				// two playlists share the top Type the earlier one in the list wins. An empty list
				// gives null, and so does any exception, after it is logged.
				res = pPlaylists.Count == 0 ? null : pPlaylists.First(a => a.Type == pPlaylists.Max(b => b.Type));
			}
			catch (Exception ex) {
				ClassLogger.Error (ex);
				res = null;
			}
			return res;
		}

		/// <summary>
		/// Without force and with an active playlist, the active one is stopped but stays
		/// PlaylistAct, and pPlaylist is not started.
		/// </summary>
		public void SetPlaylist(Playlist pPlaylist, bool force=false) {
			try {
				ClassLogger.Info("Set playlist");
				if (pPlaylist == null) {
					ClassLogger.Warn ( "Playlist is null" );
					return;
				}
				if ( pPlaylist.IsEmpty () ) {
					ClassLogger.Warn ( "Playlist ist Empty" );
					return;
				}
				ClassLogger.Info("Set Playlist {0}", pPlaylist.DynamicName);
				ClassLogger.Info("Setting Playlist is forced: {0}", force);

				if (this.PlaylistAct != null) {
					this.PlaylistAct.Stop ( );
				} else {
					// With nothing active, force is turned on, so the first valid playlist is
					// always started and played.
					force = true;
				}
				if (force) {
					this.PlaylistAct = pPlaylist;
					this.PlaylistAct.Start ( );
					DisplayManager.Instance.PlayActPlaylist();
				}
			}
			catch (Exception e) {
				ClassLogger.Error(e);
			}
		}

		public void StartAllPlaylist () {
			// Starts only playlists whose Type is below Schaltung, in ascending Type order.
			Playlists
				.Where(playlist => playlist.Type < Playlist.PlaylistType.Schaltung)
				.OrderBy(playlist => playlist.Type)
				.ToList ()
				.ForEach (playlist => {
					playlist.Start ();
				});
		}

        public void SetPlaylist(string pPlaylist, bool forced=false) {
			try {
				ClassLogger.Info("Set playlist with name {0}", pPlaylist);
				// Looks the playlist up by EinteilungName, not DynamicName. No match gives null,
				// which the other overload logs and ignores.
				var playlist = Playlists.FirstOrDefault(a => a.EinteilungName == pPlaylist);
				SetPlaylist(playlist, forced);
			}
			catch (Exception e) {
				ClassLogger.Error(e);
			}    
		}

		public void AddPlaylist(Playlist pPlaylist, bool start = true) {
			try {
                // Empty playlists are skipped, and a playlist whose DynamicName is already present
                // is ignored.
                if (pPlaylist.IsEmpty()) return;

				lock (llock) {
                    if (Playlists.Any(a => a.DynamicName == pPlaylist.DynamicName)) return;
                }

				ClassLogger.Info("Add playlist with dynamicname {0}", pPlaylist.DynamicName);
				// Any exclusive start or end inside this playlist re-runs the choice of the active
				// playlist.
				pPlaylist.ExclusiveEnded += (model, sender) => CheckForActPlaylist ();
				pPlaylist.ExclusiveStarted += (model, sender) => CheckForActPlaylist ();

				// Text sizes and scaling to DisplayManager's window size are applied before the
				// playlist joins the list.
				pPlaylist.SetTextSizes ();
				pPlaylist.Scale (DisplayManager.Instance.WindowSize);
				
				lock (llock) {
					Playlists.Add(pPlaylist);
                }
                if (start) pPlaylist.Start ();
			}
			catch (Exception e) {
				ClassLogger.Error(e);
			}
		}

        public void RemovePlaylist(Playlist pPlaylist) {
            try {
				ClassLogger.Info("Remove playlist with dynamicname {0}", pPlaylist.DynamicName);
				// Presence is checked by DynamicName. The instance passed in is the one that is
				// stopped and removed.
				if (Playlists.Any(a => a.DynamicName == pPlaylist.DynamicName))
				{
					pPlaylist.Stop();
					lock (llock) {
						Playlists.Remove(pPlaylist);
					}
                }
			}
            catch (Exception e) {
                ClassLogger.Error(e);
            }
        }

		public void ClearPlaylists() {
			try {
				ClassLogger.Info("Stop all playlists");
				// All playlists are stopped before the lists are emptied. Configs is cleared too,
				// so SetPlaylistsFromFiles rebuilds both.
				Stop();
				ClassLogger.Debug("Clear playlists");
				lock (llock) {
					Playlists.Clear();
					Configs.Clear();
				}
			}
			catch (Exception e) {
				ClassLogger.Error(e);
			}
		}

		public void CheckForActPlaylist () {
			try {
				ClassLogger.Info ("Check for actual playlist");
				var res = TakeActualPlaylist ( Playlists );
				if ( res == null ) return;
				
				// The forced switch happens only when the winner's DynamicName differs from the
				// active one, so the playing playlist is not restarted.
				if ( PlaylistAct == null || res.DynamicName != PlaylistAct.DynamicName ) SetPlaylist ( res, true );
			}
			catch (Exception e) {
				ClassLogger.Error(e);
			}
		}

		public void UnloadPlaylist() {
			try {
				ClassLogger.Info("Unload actual playlist");
				var res = TakeActualPlaylist(Playlists);
				if (res == null) return;
				ClassLogger.Info("New playlist to set : {0}", res.DynamicName);
				// Forced, so the winning playlist replaces the active one and starts.
				if (PlaylistAct == null || res.DynamicName != PlaylistAct.DynamicName) SetPlaylist(res, true);
			}
			catch (Exception e) {
				ClassLogger.Error(e);
			}
		}

		public void StartPlaylistFallbackTimer() {
			try {
				_playlistFallBackTimer.Stop();
				// Stopping and unsubscribing first means repeated calls never stack handlers or
				// leave an old interval running.
				_playlistFallBackTimer.Tick -= PlaylistFallBackTimerOnTick;
				if (PlaylistAct != null && PlaylistAct.FallbackSeconds > 0 && PlaylistAct.Type == Playlist.PlaylistType.Schaltung) {
					_playlistFallBackTimer.Tick += PlaylistFallBackTimerOnTick;
					// The interval is taken from the active playlist, so for example
					// FallbackSeconds 30 makes the tick call UnloadPlaylist after 30 seconds.
					_playlistFallBackTimer.Interval = TimeSpan.FromSeconds(PlaylistAct.FallbackSeconds);
					_playlistFallBackTimer.Start();
				}
			}
			catch (Exception e) {
				ClassLogger.Error(e);
			}
		}

	    private void PlaylistFallBackTimerOnTick(object sender, EventArgs eventArgs)
	    {
			// Stopping on the first tick makes the fallback fire only once per arming.
			_playlistFallBackTimer.Stop();
			UnloadPlaylist();
		}

		public void AddPlaylistFromFile (string pfile) {
			try {
				if ( !File.Exists ( pfile ) ) return;
				ClassLogger.Info ( "Readout file {0}", pfile );	
				Playlist pl;
                string text = System.IO.File.ReadAllText(pfile);
                // A file with empty content is deleted rather than loaded.
                if ( String.IsNullOrEmpty ( text ) ) {
					File.Delete ( pfile );
					return;
				}
				// The extension check is case-sensitive, so a file ending in ".JSON" goes to the
				// other deserializer.
				if ( Path.GetExtension ( pfile ) == ".json" ) {
					pl = Serializing.DeSerializeJson ( text , typeof ( Playlist ) ) as Playlist;
				}
				else {
					pl = Serializing.Deserialize ( text , typeof ( Playlist ) ) as Playlist;
				}
                // When deserialization yields null, the text is parsed as XML and converted with
                // ToPlaylist. The Type then comes from the file name: it starts as Schaltung, and
                // the later checks override earlier ones, so "AdHoc_Idle.xml" ends up as AdHoc.
                if (pl == null) {
                    XElement root = XDocument.Parse(text).Root;
                    pl = root.ToPlaylist();
                    pl.Type = Playlist.PlaylistType.Schaltung;
                    if (pfile.Contains("Idle")) pl.Type = Playlist.PlaylistType.Idle;
                    if (pfile.Contains("Default")) pl.Type = Playlist.PlaylistType.Default;
                    if (pfile.Contains("AdHoc")) pl.Type = Playlist.PlaylistType.AdHoc;
                }
				// Loaded playlists are added without being started.
				AddPlaylist ( pl, false );
			}
			catch (Exception e) {
				ClassLogger.Error ( e );
			}
		}

		public void SetPlaylistsFromFiles () {
			try {
				ClearPlaylists ();
				ClassLogger.Info("Set playlists from local files");
				string path =  Config<PlayerConfig>.Settings.PlayerSettings.PlaylistRoot;
				// JSON files are read before XML files, so when both hold the same DynamicName the
				// JSON one is kept and the XML one is ignored as a duplicate.
				Directory.GetFiles(path, "*.json")
					.ForEach(AddPlaylistFromFile);
				Directory.GetFiles(path, "*.xml")
					.ForEach(AddPlaylistFromFile);
				// Configs are built only after all playlists are loaded, because the xap list is
				// gathered from them.
				GetAllXaps().ForEach(xap => AddConfig(xap.Source));
			}
			catch (Exception e)
			{
				ClassLogger.Error(e);
			}
		}

		public bool AddConfig (string xap) {
			try {
				// The content folder is named after the xap's file name without extension: for
				// example, "…/clock.xap" gives ContentRoot\clock. The dictionary key stays the
				// full xap string.
				var xapfn = Path.GetFileNameWithoutExtension(xap) ?? xap;
				
				var confpath = Path.Combine(Config<PlayerConfig>.Settings.PlayerSettings.ContentRoot, xapfn);
				ClassLogger.Info("Es wird versucht eine Config aus dem Ordner: {0} zu erstellen", confpath);
				if (!Directory.Exists(confpath)) {
					ClassLogger.Warn("Config kann nicht aus Ordner {0} erstellt werden. Ordner kann nicht gefunden werden.", confpath);
					return false;
				}
				var cfile = Directory.GetFiles(confpath, "*.class").FirstOrDefault();

				// An existing key keeps its entry, and the method still returns true.
				if ( !Configs.ContainsKey ( xap ) ) Configs.Add(xap, dalvilio.Media.File.FromFile(cfile) as dalvilio.Media.File);
				return true;
			}
			catch (Exception e) {
				ClassLogger.Error(e);
			}
			return false;
		}

		/// <summary>
		/// Creates the folder if needed, skips empty playlists, and replaces any existing file
		/// named after StdName with the serialized playlist.
		/// </summary>
		private void SavePlaylistFile (Playlist pPlaylist, string playlistpath) {
			try {
				if ( !Directory.Exists ( playlistpath ) ) Directory.CreateDirectory ( playlistpath );
				if ( pPlaylist.IsEmpty () ) return;
				string text = Serializing.Serialize(pPlaylist);
				string fileName = Path.Combine(playlistpath, pPlaylist.StdName);
				if (File.Exists(fileName)) {
					File.Delete(fileName);
				}
				System.IO.File.WriteAllText(fileName, text);
			} catch(Exception e){
				ClassLogger.Error (e);
		}}

		public bool CheckAllPlaylistsForMissingFiles () {
			try {
				// True when any playlist reports missing files under ContentRoot; an error is
				// logged and gives false.
				return Playlists.Any ( playlist => playlist.IsFileMissing ( Config<PlayerConfig>.Settings.PlayerSettings.ContentRoot ) );
			}
			catch (Exception e) {
				ClassLogger.ErrorException ( "Fehler bei Playlistprüfung." , e );
				return false;
			}
		}

		public void Stop () {
			try {
				// Playlists are stopped in parallel, and a failure in any of them reaches the
				// catch wrapped in an AggregateException.
				Playlists.AsParallel().ForAll(playlist => playlist.Stop());
			}
			catch (Exception e) {
				ClassLogger.Error (e);
		}	}

		/// <summary>
		/// Gathers AllFiles from every playlist and removes duplicates. If an error occurs, the
		/// list built so far is returned without deduplication; GetAllXaps and GetAllNavigation
		/// follow the same pattern.
		/// </summary>
		public List<string> GetAllFiles() {
			List<string> files = new List<string>();
			try {
				ClassLogger.Info ( "Readout all playlistfiles" );
				Playlists.ForEach(playlist => {
					files.AddRange(playlist.AllFiles());
				});
				ClassLogger.Info ( "Found files = {0}" , files.Count );
				var distinctFiles = files.Distinct ().ToList ();
				ClassLogger.Info ( "Valid files = {0}" , distinctFiles.Count );
				return distinctFiles;
			}
			catch (Exception e) {
				ClassLogger.Error ( e );
			}
			return files;
		}

		public List<BodyExclParSeqXap> GetAllXaps() {
			List<BodyExclParSeqXap> files = new List<BodyExclParSeqXap>();
			try {
				ClassLogger.Info("Readout all playlistfiles");
				Playlists.ForEach(playlist => {
					files.AddRange(playlist.GetAllXaps());
				});
				ClassLogger.Info("Found files = {0}", files.Count);
				// Distinct compares entries with the element type's own equality.
				var distinctFiles = files.Distinct().ToList();
				ClassLogger.Info("Valid files = {0}", distinctFiles.Count);
				return distinctFiles;
			}
			catch (Exception e) {
				ClassLogger.Error(e);
			}
			return files;
		}

		/// <summary>
		/// Returns the first region with a matching Id, searching playlists and their layouts in
		/// list order, or null when none matches. This method has no catch, so exceptions reach the
		/// caller.
		/// </summary>
		public HeadSwitchLayoutRegion GetRegionById(string regionId) {
			foreach (var pl in Playlists) {
				foreach (var l in pl.Head.Switch.Layouts)
				{
					foreach (var region in l.Regionen) {
						if (region.Id.Equals(regionId))
							return region;
					}
				}
			}
			return null;
		}

		public List<string> GetAllNavigation() {
			List<string> files = new List<string>();
			try {
				ClassLogger.Info ( "Readout all navigationfiles" );
				Playlists.ForEach(playlist => {
					files.AddRange(playlist.NavigationFiles());
				});
				ClassLogger.Info ( "Found files = {0}" , files.Count );
				var distinctFiles = files.Distinct ().ToList ();
				ClassLogger.Info ( "Valid files = {0}" , distinctFiles.Count );
				return distinctFiles;
			}
			catch (Exception e) {
				ClassLogger.Error ( e );
			}
			return files;
		}
	}
}
