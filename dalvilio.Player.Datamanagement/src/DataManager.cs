/*
 * Runs a background loop that periodically asks the player service for an update and passes the
 * outcome to clients connected over a named pipe. Each request carries a status snapshot of this
 * screen. Each response drives log settings, tenant and screen info, time sync, the request
 * interval, then either a download of its files or a direct write of its playlists. The path is
 * CheckUpdateTask → ThCheckUpdate → Update → UpdateResponseReceived → HandleResponse →
 * ProcessUpdate → ProcessUpdateFiles, and for downloads on to DlmanagerOnDownloadComplete. Pipe
 * commands arrive through HandleMessage and act only by changing the shared flags (AutoRun,
 * ForceNextUpdate, _isShutDown) or by starting or aborting the thread. Init must wire the two
 * internal events before the thread starts, or the first response would go unprocessed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using dalvilio.Extensions;
using dalvilio.Extern.Objects;
using static dalvilio.Extern.Objects.Status;
using dalvilio.IOEx.Files;
using dalvilio.IOEx.IP;
using dalvilio.IOEx.Serializing;
using dalvilio.Player.Datamanagement.IPC;
using dalvilio.Player.Datamanagement.Samsung;
using dalvilio.PlayerserviceConnector;
using dalvilio.Settings.Configuration;
using dalvilio.SystemEx;
using NamedPipeWrapper;
using NLog;
using Directory = dalvilio.IOEx.Files.Directory;
using File = dalvilio.IOEx.Files.File;

namespace dalvilio.Player.Datamanagement
{
    /// <summary>
    /// Holds per-screen state that each service response fills: tenant, screen name and version.
    /// The next request reads it back together with the forced-update flags.
    /// </summary>
    public class DataManager
    {
        #region VARs

        /// <summary>
        /// Snapshot pushed to clients by UpdateGui. It also keeps PlayerStartTime, which the status
        /// uses for uptime, and collects console log text from NlogTargetConsole.
        /// </summary>
        private readonly ConsoleGuiSettings _consoleGuiSettings = new ConsoleGuiSettings();
        private readonly Downloader.DownloadManager _dlmanager = new Downloader.DownloadManager();
        /// <summary>
        /// Pipe server named "dalvilio.datamanager", used for both incoming commands and outgoing
        /// messages. It isn't readonly because Dispose sets it to null; UpdateGui checks isDisposed
        /// before using it.
        /// </summary>
        private NamedPipeWrapper.Server<ServerMessage, ClientMessage> _server = new NamedPipeWrapper.Server<ServerMessage, ClientMessage>("dalvilio.datamanager");
        /// <summary>
        /// Ticks every two minutes and only sets AutoRun back to true. It never starts a new update
        /// thread.
        /// </summary>
        private readonly System.Timers.Timer _checktimer = new System.Timers.Timer();

        private readonly RdcManager _rdcManager = new RdcManager();

        /// <summary>
        /// Placeholder-token to folder pairs, filled in Init and handed to
        /// FileHandling.HandleFileJobs for each download.
        /// </summary>
        private List<KeyValuePair<string, string>> _replacePath = new List<KeyValuePair<string, string>>();

        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Exit flag for the CheckUpdateTask loop. While it is set, HandleResponse and
        /// ThCheckUpdate also return without doing anything.
        /// </summary>
        private bool _isShutDown;

        private Thread _updateThread;   
        /// <summary>
        /// Starts true. The loop sends requests only while it is set; StopAutoUpdate and offline
        /// mode clear it.
        /// </summary>
        private bool _autoRun = true;
        private bool _isChecking;
        private int _bildschirmVersion;
        /// <summary>
        /// Minimum gap between two requests. It stays 60 seconds until a response supplies
        /// UpdateIntervall.
        /// </summary>
        private TimeSpan _updateintervall = TimeSpan.FromSeconds(60);
        /// <summary>
        /// Stays Guid.Empty until SetKennung assigns the forced or the app identifier.
        /// </summary>
        private Guid _checkKennung = Guid.Empty;
        /// <summary>
        /// String form of response.MandantId, set in SetInfos; UpdateGui converts it back with
        /// ToGuid.
        /// </summary>
        private string _mandant = string.Empty;
        private string _MandantName = string.Empty;
        private string _BildschirmName = string.Empty;
        private bool _noDownload;
        private bool _ForceAllUpdates;
        /// <summary>
        /// One-shot flag: GetRequest copies it into ForceUpdate and then clears it.
        /// </summary>
        private bool _forceNextUpdate;
        /// <summary>
        /// Volatile so the unlocked first read in Instance sees a fully published object.
        /// </summary>
        private static volatile DataManager _instance;
        private static readonly object SyncRoot = new object();
        private bool isDisposed;
        /// <summary>
        /// Filled from RdcManager's ModelReceived event and combined with SerialData into the
        /// status OSVersion field.
        /// </summary>
        private string _ModelData = string.Empty;

        private string _SerialData = string.Empty;

        #endregion VARs

        #region Props

        /// <summary>
        /// Filled once by SetReplacepath and passed to FileHandling for every download.
        /// </summary>
        public List<KeyValuePair<string, string>> ReplacePath
        {
            get { return _replacePath; }
            set { _replacePath = value; }
        }
        /// <summary>
        /// CheckUpdateTask reads this on each pass. Setting it true doesn't start a thread by
        /// itself.
        /// </summary>
        public bool AutoRun { get { return _autoRun; }

            set
            {
                if (value != _autoRun)
                {
                    _autoRun = value;
                }
            }
        }

        public bool IsChecking
        {
            get { return _isChecking; }
            set
            {
                if (value != _isChecking)
                {
                    _isChecking = value;
                }
            }
        }

        /// <summary>
        /// CheckUpdateTimer compares against this; SetUpdateIntervall replaces it with the response
        /// value in seconds.
        /// </summary>
        public TimeSpan Updateintervall
        {
            get { return _updateintervall; }
            set
            {
                _updateintervall = value;
            }
        }

        /// <summary>
        /// GetRequest overwrites it from the config before each request, and SetInfos overwrites it
        /// from each response.
        /// </summary>
        public int BildschirmVersion
        {
            get { return _bildschirmVersion; }
            set
            {
                if (value != _bildschirmVersion)
                {
                    _bildschirmVersion = value;
                }
            }
        }

        /// <summary>
        /// Identifier sent as BildschirmStatusID and LizenzID, and used for screenshots and log
        /// upload.
        /// </summary>
        public Guid CheckKennung
        {
            get { return _checkKennung; }
            set
            {
                _checkKennung = value;
            }
        }

        public string Mandant
        {
            get { return _mandant; }
            set
            {
                _mandant = value;
            }
        }

        public string MandantName
        {
            get { return _MandantName; }
            set
            {
                if (value != _MandantName)
                {
                    _MandantName = value;
                }
            }
        }
        public string BildschirmName
        {
            get { return _BildschirmName; }
            set
            {
                if (value != _BildschirmName)
                {
                    _BildschirmName = value;
                }
            }
        }

        /// <summary>
        /// When true, ProcessUpdateFiles skips the download manager and writes playlists directly.
        /// </summary>
        public bool NoDownload
        {
            get { return _noDownload; }
            set
            {
                if (value != _noDownload)
                {
                    _noDownload = value;
                }
            }
        }

        /// <summary>
        /// When set, GetRequest re-arms ForceNextUpdate every time, so every request carries
        /// ForceUpdate.
        /// </summary>
        public bool ForceAllUpdates
        {
            get { return _ForceAllUpdates; }
            set
            {
                if (value != _ForceAllUpdates)
                {
                    _ForceAllUpdates = value;
                }
            }
        }

        /// <summary>
        /// Set by the ForceNext command or by CheckUpdate with its flag, and consumed by the next
        /// GetRequest.
        /// </summary>
        public bool ForceNextUpdate
        {
            get { return _forceNextUpdate; }
            set
            {
                if (value != _forceNextUpdate)
                {
                    _forceNextUpdate = value;
                }
            }
        }

        public string ModelData
        {
            get { return _ModelData; }
            set { _ModelData = value; }
        }

        public string SerialData
        {
            get { return _SerialData; }
            set { _SerialData = value; }
        }


        #endregion Props

        #region Constructor

        /// <summary>
        /// Pipe handlers are attached before the server starts so no early connect or message is
        /// missed. Init runs last, once the server and download handlers are in place.
        /// </summary>
        public DataManager()
        {
            _server.ClientConnected += conn =>
            {
                    ClassLogger.Info("Client {0} connected", conn.Id);
            };
            _server.ClientDisconnected += conn =>
            {
                 ClassLogger.Info("Client {0} disconnected", conn.Id);
            };
            // On any IPC error the server is restarted by stopping and then starting it again.
            _server.Error += ex => {
                 ClassLogger.Warn(ex, "Error in IPC.");
                    _server.Stop();
                    _server.Start();
                };
            // Every client message goes through HandleMessage, which moves the work onto
            // ThreadManager.
            _server.ClientMessage += (_, message) => HandleMessage(message);
            _server.Start();
            
            _dlmanager.DownloadComplete += DlmanagerOnDownloadComplete;
            _dlmanager.SettingsUpdated += DlmanagerOnSettingsUpdated;
            // Log text is appended to the snapshot and reaches clients with the next UpdateGui
            // push.
            NlogTargetConsole.Update += (sender, args) =>
            {
                _consoleGuiSettings.Log += args;
            };
            Init();
        }

        ~DataManager()
        {
            Dispose();
        }

        #endregion Constructor

        #region IDisposable Implementation

        /// <summary>
        /// Guarded by isDisposed, so repeated calls, including the one from the finalizer, act
        /// once. It only stops and drops the pipe server; the timer, update thread and downloader
        /// are left as they are.
        /// </summary>
        public void Dispose()
        {
            if (isDisposed) return;

            _server.Stop();
            _server = null;
            isDisposed = true;
        }

        /// <summary>
        /// The switch runs inside the delegate given to ThreadManager.Execute. A command outside
        /// the listed cases throws ArgumentOutOfRangeException there.
        /// </summary>
        public void HandleMessage(ServerMessage message)
        {
            ThreadManager.Execute(() =>
            {
                switch(message.Command)
                {
                    case ServerMessage.Commands.Start:
                        StartAutoUpdate();
                        break;
                    case ServerMessage.Commands.Stop:
                        StopAutoUpdate();
                        break;
                    case ServerMessage.Commands.Close:
                        Stop();
                        break;
                    case ServerMessage.Commands.CheckUpdate:
                        // A true flag arms ForceNextUpdate first, then makes sure the update
                        // thread is running.
                        CheckForUpdate(message.CheckForUpdate);
                        break;
                    case ServerMessage.Commands.ProxyChanged:
                        SetProxy();
                        break;
                    case ServerMessage.Commands.ForceNext:
                        // Only arms the flag; the next request the loop sends carries ForceUpdate.
                        ForceNextUpdate = true;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            });
        }
      
        #endregion IDisposable Implementation

        #region Singleton

        /// <summary>
        /// Double-checked locking: the lock is taken only while no instance exists. The first
        /// access runs the constructor and Init, which start the pipe server, the timer and the
        /// update thread.
        /// </summary>
        public static DataManager Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }
                lock (SyncRoot)
                {
                    if (_instance == null)
                    {
                        _instance = new DataManager();
                    }
                }
                return _instance;
            }
        }

        #endregion Singleton

        /// <summary>
        /// Order matters: the response handlers and CheckKennung must be set before
        /// StartUpdateThread, because the first request can go out right away. Only the steps
        /// without their own try — PlayerStart and the RdcManager calls — can throw to the outer
        /// catch; that skips everything after the failing step, including the thread start.
        /// </summary>
        private void Init()
        {
            try
            {
                // These two subscriptions chain the pipeline: a response goes to HandleResponse,
                // which raises ProcessUpdate, which goes to ProcessUpdateFiles.
                UpdateResponseReceived += (sender, args) => HandleResponse(args);
                ProcessUpdate += (sender, args) => ProcessUpdateFiles(args);
                SetReplacepath();
                SetKennung();
                SetProxy();
                SetCheckTimer();
                NoDownload = PlayerConfig.Settings.PlayerSettings.NoDownload;
                Connector.Instance.PlayerStart(PlayerConfig.Settings.SystemInfoSettings.AppKennung.ToString(), PlayerConfig.Settings.PlayerSettings.ForceKennung.ToString(), Environment.MachineName);
                _consoleGuiSettings.PlayerStartTime = DateTime.Now;
                // Subscribed before the reads start. Until the values arrive, the status reports
                // "Model:  - Serial: " with empty parts.
                _rdcManager.ModelReceived += (sender, args) => { ModelData = args.ModelData; };
                _rdcManager.SerialReceived += (sender, args) => { SerialData = args.SerialData; };
                _rdcManager.ReadModelCode();
                _rdcManager.ReadSerialCode();


                StartUpdateThread();
                // Sets AutoRun, so the loop started just above sends its first request immediately
                // (lastcheck starts at DateTime.MinValue).
                StartAutoUpdate();
            }
            catch(Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }
        /// <summary>
        /// 2 minutes gives an Interval of 120000 ms. Because every tick sets AutoRun true, a
        /// StopAutoUpdate holds only until the next tick, as long as the loop thread is still
        /// alive.
        /// </summary>
        private void SetCheckTimer()
        {
            _checktimer.Interval = TimeSpan.FromMinutes(2).TotalMilliseconds;
            _checktimer.Elapsed += ChecktimerOnTick;
            _checktimer.Start();
        }


        /// <summary>
        /// Static and idempotent in shape: it reloads the proxy settings, applies them as default,
        /// then copies the service URL and proxy flag into Connector. It runs at Init and on each
        /// ProxyChanged command.
        /// </summary>
        private static void SetProxy()
        {
            try
            {
                ProxyManager.Instance.Load();
                ProxyManager.Instance.SetDefaultProxy();
                Connector.Instance.ServiceUrl = PlayerConfig.Settings.PlayerSettings.PlayerServiceUrl;
                Connector.Instance.UseProxy = ProxyManager.Instance.UseProxy;
            }
            catch(Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        /// <summary>
        /// The seven pairs are appended to the existing list without clearing it, so each call adds
        /// another seven entries.
        /// </summary>
        private void SetReplacepath()
        {
            try
            {
                KeyValuePair<string, string> pPlaylistroot = new KeyValuePair<string, string>("#playlistroot#", PlayerConfig.Settings.PlayerSettings.PlaylistRoot);
                KeyValuePair<string, string> pContentroot = new KeyValuePair<string, string>("#contentroot#", PlayerConfig.Settings.PlayerSettings.ContentRoot);
                // "#configroot#" is the dalvilio folder under LocalApplicationData. "#exe#" is the
                // folder of the executing assembly.
                KeyValuePair<string, string> pConfigRoot = new KeyValuePair<string, string>("#configroot#", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "dalvilio"));
                KeyValuePair<string, string> pTemproot = new KeyValuePair<string, string>("#temproot#", PlayerConfig.Settings.PlayerSettings.TempRoot);
                KeyValuePair<string, string> pAppRoot = new KeyValuePair<string, string>("#approot#", PlayerConfig.Settings.PlayerSettings.ApplicationRoot);
                KeyValuePair<string, string> pRoot = new KeyValuePair<string, string>("#root#", PlayerConfig.Settings.PlayerSettings.Root);
                KeyValuePair<string, string> pExe = new KeyValuePair<string, string>("#exe#", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

                ReplacePath.Add(pPlaylistroot);
                ReplacePath.Add(pContentroot);
                ReplacePath.Add(pConfigRoot);
                ReplacePath.Add(pTemproot);
                ReplacePath.Add(pAppRoot);
                ReplacePath.Add(pRoot);
                ReplacePath.Add(pExe);
            }
            catch(Exception ex)
            {
                ClassLogger.ErrorException("Fehler beim setzen von Replacepath", ex);
            }
        }
        /// <summary>
        /// With UseForceKennung set, ForceKennung is used; otherwise AppKennung. If the forced
        /// assignment fails, CheckKennung keeps its previous value, which is Guid.Empty during
        /// Init.
        /// </summary>
        private void SetKennung()
        {
            try
            {
                if(PlayerConfig.Settings.PlayerSettings.UseForceKennung)
                {
                    ClassLogger.Info("Bildschirmkennung soll überschrieben werden");
                    try
                    {
                        CheckKennung = PlayerConfig.Settings.PlayerSettings.ForceKennung;
                    }
                    catch(Exception ex)
                    {
                        ClassLogger.ErrorException("Bildschirmkennung konnte nicht überschrieben werden", ex);
                    }
                }
                else
                {
                    CheckKennung = PlayerConfig.Settings.SystemInfoSettings.AppKennung;
                } 
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        /// <summary>
        /// Builds a full snapshot and pushes it as UpdateConsole. Verbindungsstatus is always
        /// Undefined, both portal fields get the service URL, and the overall downloaded total is
        /// fixed at 0. It runs after each response, on each downloader settings change and on
        /// download completion.
        /// </summary>
        private void UpdateGui()
        {
            if (isDisposed) return;
            try
            {
                _consoleGuiSettings.Mandantid = Mandant.ToGuid();
                _consoleGuiSettings.Mandantname = MandantName;
                _consoleGuiSettings.Bildschirmname = BildschirmName;
                _consoleGuiSettings.Verbindungsstatus = ConnectionState.Undefined;
                _consoleGuiSettings.Portaladresse = PlayerConfig.Settings.PlayerSettings.PlayerServiceUrl;
                _consoleGuiSettings.Portalname = PlayerConfig.Settings.PlayerSettings.PlayerServiceUrl;
                _consoleGuiSettings.BildschirmVersionsnummer = BildschirmVersion;

                _consoleGuiSettings.AktuelleDownloadrate = _dlmanager.Settings.Aktuelledownloadrate;
                _consoleGuiSettings.AktuellFilename = _dlmanager.Settings.AktuellerFileName;
                _consoleGuiSettings.AktuellHeruntergeladenFile = _dlmanager.Settings.Aktuellheruntergeladenfile;
                _consoleGuiSettings.AktuellHeruntergeladenGesamt = 0;
                _consoleGuiSettings.AnzahlFiles = _dlmanager.Settings.AnzahlFiles;
                _consoleGuiSettings.AnzahlFilesFertig = _dlmanager.Settings.Anzahlfilesfertig;
                _consoleGuiSettings.DownloadzeitVerbleibendFile = _dlmanager.Settings.Downloadzeitverbleibendfile;
                _consoleGuiSettings.GroesseFile = _dlmanager.Settings.Groessefile;

                _server.PushMessage(new ClientMessage{ConsoleSettings = _consoleGuiSettings, MyCommand = ClientMessage.Command.UpdateConsole});
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        private void DlmanagerOnSettingsUpdated(object sender)
        {
            UpdateGui();
        }

        /// <summary>
        /// The token is the UpdateResponse given to _dlmanager.Download in ProcessUpdateFiles. Any
        /// other token ends with a warning and no completion message.
        /// </summary>
        private void DlmanagerOnDownloadComplete(object sender, object token)
        {
            try
            {
                ClassLogger.Info("Download Completed");
                UpdateGui();

                var updateResponse = token as Extern.PlayerService.UpdateResponse;
                if(updateResponse == null)
                {
                    ClassLogger.Warn("no Updateresponse");
                    return;
                }

                // The file list is emptied before the response goes to clients; in both branches
                // the playlists are emptied too.
                updateResponse.Files.Clear();

                ClassLogger.Debug("NoFileCompleted: {0}", _dlmanager.NoFileCompleted);

                // If no file completed, playlists aren't written and completion is reported with
                // goterror true. Otherwise the playlists are saved first and success is reported.
                if(_dlmanager.NoFileCompleted)
                {
                    updateResponse.Playlists.Clear();
                    OnUpdateCompleted(true, false, updateResponse);
                }
                else
                {
                    WriteUpdate(ref updateResponse);
                    updateResponse.Playlists.Clear();
                    OnUpdateCompleted(false, false, updateResponse);
                }
                
                ClassLogger.Info("Update send to player");
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        /// <summary>
        /// Writes only when response.Update is true. All *.xml and *.json files in PlaylistRoot are
        /// deleted before the response's playlists are saved, so the folder ends up holding exactly
        /// this update's playlists.
        /// </summary>
        private void WriteUpdate(ref Extern.PlayerService.UpdateResponse response)
        {
            try
            {
                if(response.Update)
                {
                    ClassLogger.Debug("Save Playlists to Filesystem");
                    DeletePlaylistFiles(PlayerConfig.Settings.PlayerSettings.PlaylistRoot);
                    response.Playlists.ForEach(x =>
                    {
                        SavePlaylistFile(x, PlayerConfig.Settings.PlayerSettings.PlaylistRoot);
                    });
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        public void DeletePlaylistFiles(string path)
        {
            Directory.DeleteFiles(path, "*.xml", false);
            Directory.DeleteFiles(path, "*.json", false);
        }

        /// <summary>
        /// Null or empty playlists are skipped. The file name is DynamicName with ".xml" replaced
        /// by ".json", e.g. "lobby.xml" becomes "lobby.json". A name that resolves outside the
        /// folder, such as "..\\x.xml", is refused, and an existing target is deleted before
        /// writing.
        /// </summary>
        private void SavePlaylistFile(Extern.Playlist.Model.Playlist pPlaylist, string playlistpath)
        {
            try
            {
                if(pPlaylist == null || pPlaylist.IsEmpty())
                {
                    ClassLogger.Info("Playlist is null or empty");
                    return;
                }
                Directory.CreateDirectory(playlistpath);
                var json = Serializing.SerializeJson(pPlaylist);
                var outfile = Path.Combine(playlistpath, pPlaylist.DynamicName.Replace(".xml", ".json"));
                if(!IsInsideFolder(playlistpath, outfile))
                {
                    ClassLogger.Warn("Playlist name {0} is outside of the playlist folder", pPlaylist.DynamicName);
                    return;
                }
                if(File.Exists(outfile))
                {
                    File.Delete(outfile);
                }
                System.IO.File.WriteAllText(outfile, json);
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        /// <summary>
        /// The folder is turned into a full path with exactly one trailing separator, so "C:\\pl"
        /// does not match "C:\\pl2\\a.json". An empty folder means the current directory. Example:
        /// folder "C:\\pl", file "C:\\pl\\..\\b.json" resolves to "C:\\b.json", which is false.
        /// </summary>
        private static bool IsInsideFolder(string folder, string file)
        {
            var root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // The comparison ignores case, as Windows paths do.
            return Path.GetFullPath(file).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private void OnUpdateError(Exception ex)
        {
            _server.PushMessage(new ClientMessage{UpdateException = ex, MyCommand = ClientMessage.Command.UpdateError});
        }

        private void OnUpdateStarted()
        {
            _server.PushMessage(new ClientMessage{MyCommand = ClientMessage.Command.UpdateStarted});
        }

        /// <summary>
        /// The force argument is false in every call in this class; on error paths the response is
        /// null.
        /// </summary>
        private void OnUpdateCompleted(bool goterror, bool force, Extern.PlayerService.UpdateResponse updateResponse)
        {
            _server.PushMessage(new ClientMessage{MyCommand = ClientMessage.Command.UpdateComplete, GotError = goterror, Force = force, Response = updateResponse});
        }

        private void ChecktimerOnTick(object sender, EventArgs eventArgs)
        {
            StartAutoUpdate();
        }

        /// <summary>
        /// Example with a 60 s interval: last check 10:00:00 gives false at 10:00:59 and true at
        /// 10:01:00. The starting DateTime.MinValue makes the first check true.
        /// </summary>
        private bool CheckUpdateTimer(DateTime lastcheck)
        {
            try
            {
                var diff = DateTime.Now - lastcheck;
                return diff >= Updateintervall;
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Only sets the flag. A thread that has already exited is restarted only through
        /// StartUpdateThread, e.g. via the CheckUpdate command.
        /// </summary>
        public void StartAutoUpdate()
        {
            try
            {
                ClassLogger.Info("Start Update");
                AutoRun = true;
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        /// <summary>
        /// Cancels running downloads and idles the loop. The thread keeps polling, and the check
        /// timer turns AutoRun back on within two minutes.
        /// </summary>
        private void StopAutoUpdate()
        {
            try
            {
                ClassLogger.Info("Autoupdate beenden");
                AutoRun = false;
                _dlmanager.Stop();
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        /// <summary>
        /// A thread that is still alive is reused rather than a second one started. In
        /// offline mode no thread is started and AutoRun is cleared.
        /// </summary>
        private void StartUpdateThread()
        {
            try
            {
                ClassLogger.Info("Start Autoupdate");
                if(PlayerConfig.Settings.PlayerSettings.UseOffline)
                {
                    ClassLogger.Warn("UseOffline is true. UpdateTask is beeing Aborted");
                    IsChecking = false;
                    AutoRun = false;
                    return;
                }
                // These are reset before the alive check. Calling this while the old loop is still
                // sleeping therefore cancels a pending _isShutDown, and that loop keeps running.
                IsChecking = true;
                _isShutDown = false;
                if (_updateThread != null)
                {
                    if(_updateThread.IsAlive)
                    {
                        return;
                    }
                }
                ClassLogger.Info("Neuen UpdateThread starten");
                // After AbortUpdateThread clears the reference, or after the old thread has ended,
                // a fresh thread is created here.
                _updateThread = ThreadManager.StartThread(CheckUpdateTask, "DSB2.Datamanager.Update");
            }
            catch(Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        /// <summary>
        /// Polls once per second. The request and the whole response chain run synchronously on
        /// this thread, so a slow service call delays the next check. lastcheck is set before the
        /// request, so the interval counts from the start of each request.
        /// </summary>
        private void CheckUpdateTask()
        {
            try
            {
                ClassLogger.Info("Update Task start");
                DateTime lastcheck = DateTime.MinValue;
                // If AutoRun is already false when the thread starts, it ends at once and leaves
                // _isShutDown set. The timer's StartAutoUpdate alone won't revive it.
                if(!AutoRun || PlayerConfig.Settings.PlayerSettings.UseOffline)
                {
                    ClassLogger.Debug("Update Shutdown");
                    _isShutDown = true;
                    return;
                }

                while(!_isShutDown)
                {
                    
                    if(CheckUpdateTimer(lastcheck))
                    {
                        // With AutoRun false, lastcheck stays old, so a request goes out on the
                        // first pass after AutoRun returns.
                        if (AutoRun)
                        {
                            ClassLogger.Debug("Update Anfrage");
                            lastcheck = DateTime.Now;
                            ThCheckUpdate();
                        }
                    }
                    Thread.Sleep(1000);
                }

                // Cleared on a normal exit, so a thread started later isn't stopped at its first
                // pass.
                _isShutDown = false;
                }
            catch (ThreadAbortException)
            {
                ClassLogger.Warn("UpdateTask wird beendet.");
            }
            catch(Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }
        /// <summary>
        /// Sets the exit flag, then also aborts the thread so a blocking service call doesn't hold
        /// it. Exceptions from Abort are swallowed. The reference is cleared afterwards.
        /// </summary>
        private void AbortUpdateThread()
        {
            try
            {
                ClassLogger.Info("Update Thread beenden");
                _isShutDown = true;
                try
                {
                    if(_updateThread != null)
                    {
                        ClassLogger.Info(string.Format("Abort UpdateThread {0}", _updateThread.Name));
                        _updateThread.Abort();
                    }
                }
                catch (Exception) { ClassLogger.Info("CANCEL Update Thread"); }
                
                IsChecking = false;
                _updateThread = null;
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        /// <summary>
        /// Used by the Close command. Downloads stop, AutoRun is cleared, the thread is aborted,
        /// and then Close is raised with true for subscribers.
        /// </summary>
        private void Stop()
        {
            try
            {
                ClassLogger.Info("Stop");
                _isShutDown = true;
                ClassLogger.Info("Downloader beenden");
                if(_dlmanager != null)
                {
                    _dlmanager.Stop();
                }
                StopAutoUpdate();
                AbortUpdateThread();
                OnClose(true);
            }
            catch (Exception ex)
            {
                ClassLogger.ErrorException("Fehler bei Stop.", ex);
            }
        }

        /// <summary>
        /// If starting the thread fails, any existing thread is aborted.
        /// </summary>
        private void CheckForUpdate(bool bforce)
        {
            try
            {
                if (bforce)
                {
                    ForceNextUpdate = true;
                }
                StartUpdateThread();
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
                AbortUpdateThread();
            }
        }

        /// <summary>
        /// SystemInfo is refreshed and given the identifier, so BildschirmStatusID and LizenzID
        /// both carry kennung. If any step throws, an empty status is returned instead.
        /// </summary>
        private Extern.PlayerService.BildschirmStatus GetBildschirmStatus(Guid kennung)
        {
            try
            {
                ClassLogger.Debug("Get BildschirmStatus");
                var status = new Extern.PlayerService.BildschirmStatus();
                SystemInfo.Instance.Refresh();
                SystemInfo.Instance.AppKennung = kennung;

                // Kennung
                status.BildschirmStatusID = SystemInfo.Instance.AppKennung;
                status.LizenzID = kennung;
                // CPU und RAM
                status.AppCPUUsage = SystemInfo.Instance.CurrentCpuLoad;
                status.AppMemory = SystemInfo.Instance.CurrentRamLoadMb;
                status.AppVersion = SystemInfo.Instance.AppVersion;
                // Local IP
                status.ComLocalHostname = SystemInfo.Instance.HostName;
                    // The IP, host address and MAC fields are filled only when a local address
                    // with a non-null Adress is known.
                    if(SystemInfo.Instance.LocalIpAdress != null && SystemInfo.Instance.LocalIpAdress.Adress != null)
                    {
                        status.ComLocalIPAddress = SystemInfo.Instance.LocalIpAdress.Adress;
                        status.IPAdresse = SystemInfo.Instance.LocalIpAdress.Adress;
                        status.MacAdresse = SystemInfo.Instance.LocalIpAdress.MacAdress;
                    }
                    status.Date = SystemInfo.Instance.Time;
                    status.OSFullName = SystemInfo.Instance.OsName;
                    status.OSPlatform = SystemInfo.Instance.OsPlatform;
                    // The OSVersion field carries model and serial text as URL-safe Base64, not
                    // the OS version.
                    status.OSVersion = string.Format("Model: {0} - Serial: {1}", ModelData, SerialData).ToBase64UrlSafe();
                    status.AufloesungBreite = SystemInfo.Instance.ScreenWidth.ToInt();
                    status.AufloesungHoehe = SystemInfo.Instance.ScreenHeight.ToInt();
                    // Uptime in seconds: a start at 10:00:00 and now 10:05:30 give 330.
                    status.LaufzeitInSekunden = (DateTime.Now - _consoleGuiSettings.PlayerStartTime).TotalSeconds.ToInt();
                    status.StartupTime = _consoleGuiSettings.PlayerStartTime;
                    status.AppName = "WPFPlayer";

                return status;
            }
            catch(Exception ex)
            {
                ClassLogger.ErrorException("Fehler bei GetBildschirmStatus", ex);
                return new Extern.PlayerService.BildschirmStatus();
            }
        }

        /// <summary>
        /// The version is the configured Versionsnummer when UseForceVersionsnummer is set;
        /// otherwise CurrentBildschirmVersion, which SetInfos stores after each response. A failure
        /// returns a new, empty request.
        /// </summary>
        public Extern.PlayerService.UpdateRequest GetRequest()
        {
            try
            {
                if (ForceAllUpdates)
                {
                    ForceNextUpdate = true;
                }
                bool bForceVersionsnummer = PlayerConfig.Settings.PlayerSettings.UseForceVersionsnummer;
                BildschirmVersion = bForceVersionsnummer ? PlayerConfig.Settings.PlayerSettings.Versionsnummer : PlayerConfig.Settings.PlayerSettings.CurrentBildschirmVersion;
                var request = new Extern.PlayerService.UpdateRequest();
                ClassLogger.Debug("Bildschirmstatus erstellen");
                request.Status = GetBildschirmStatus(CheckKennung);
                ClassLogger.Debug("Request Auflösung: Width={0}, Height={1}", request.Status.AufloesungBreite, request.Status.AufloesungHoehe);
                request.Status.BilschirmVersionsnummer = BildschirmVersion;
                request.Status.AverageDownloadspeed = _dlmanager.Settings.DurchschnittDownloadrate;
                ClassLogger.Debug("Durchschnittlicher Downloadspeed: {0}", _dlmanager.Settings.DurchschnittDownloadrate);
                // Consumes the one-shot flag, unless ForceAllUpdates re-armed it above.
                if (ForceNextUpdate)
                {
                    ClassLogger.Debug("Update erzwingen = {0}", ForceNextUpdate);
                    ClassLogger.Info("Update muss gemacht werden");
                    request.ForceUpdate = true;
                    ForceNextUpdate = false;
                }
                return request;
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
                return new Extern.PlayerService.UpdateRequest();
            }
        }

        /// <summary>
        /// A download hands Mandant-specific file jobs, with the response as token, to the
        /// downloader, and completion arrives later in DlmanagerOnDownloadComplete. Otherwise
        /// WriteUpdate runs now and completion is pushed right away.
        /// </summary>
        private void ProcessUpdateFiles(Extern.PlayerService.UpdateResponse updateResponse)
        {
            try
            {
                if(updateResponse.Update && !NoDownload)
                {
                    var filejobs = FileHandling.HandleFileJobs(updateResponse.Files, Mandant, ReplacePath);
                    _dlmanager.Download(filejobs, updateResponse, false);
                }
                else
                {
                    WriteUpdate(ref updateResponse);
                    updateResponse.Playlists.Clear();
                    OnUpdateCompleted(false, false, updateResponse);
                }
            }
            catch (ThreadAbortException)
            {
                ClassLogger.Info("Thread Abort");
                OnUpdateCompleted(false, false, null);
            }
            catch(Exception ex)
            {
                ClassLogger.ErrorException("Fehler beim Prüfen für update.", ex);
                OnUpdateError(ex);
                OnUpdateCompleted(true, false, null);
            }
        }

        /// <summary>
        /// The version is also written to the config as CurrentBildschirmVersion, so the next
        /// unforced request reports it.
        /// </summary>
        private void SetInfos(ref Extern.PlayerService.UpdateResponse response)
        {
            try
            {
                Mandant = response.MandantId.ToString();
                MandantName = response.MandantName;
                BildschirmName = response.BildschirmName;
                ClassLogger.Info("Mandant: {0}", Mandant);
                ClassLogger.Info("MandantName: {0}", MandantName);
                ClassLogger.Info("Bildschirm: {0}", BildschirmName);
                BildschirmVersion = response.BildschirmVersionsnummer;
                PlayerConfig.Settings.PlayerSettings.CurrentBildschirmVersion = BildschirmVersion;
                ClassLogger.Info("BildschirmVersionsnummer = {0}", BildschirmVersion);
            }
            catch(Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        /// <summary>
        /// A null response throws into the catch below, which pushes an error and a failed
        /// completion. A set shutdown flag ends the method silently with no message.
        /// </summary>
        private void HandleResponse(Extern.PlayerService.UpdateResponse response)
        {
            try
            {
                if (response == null)
                {
                    throw new Exception("Update konnte nicht ausgeführt werden.");
                }
                if (_isShutDown ) return;
                ScreenCapture.CheckAndSendScreenShot(response, CheckKennung.ToString());
                if (response.SendLogFiles)
                {
                    // The upload URL is SendLogUrl with "/uploadlog" appended.
                    LogUpload.UploadLog(CheckKennung.ToString(), PlayerConfig.Settings.PlayerSettings.ApplicationRoot, PlayerConfig.Settings.PlayerSettings.LogRoot, string.Format("{0}/uploadlog", response.SendLogUrl));
                }
                NlogUtil.ConfigLogLevel(response.UseLogLevel, response.LogLevel);
                // SetInfos runs before UpdateGui so the pushed snapshot shows the new tenant and
                // screen. OnProcessUpdate comes last, after interval and times are applied.
                SetInfos(ref response);
                UpdateGui();
                UpdateSettings(response);
                SetTimes(response);
                OnProcessUpdate(response);
            }
            catch (ThreadAbortException)
            {
                ClassLogger.Info("Thread Abort");
                OnUpdateCompleted(false, false, null);
            }
            catch (Exception ex)
            {
                ClassLogger.ErrorException("Fehler beim Prüfen für update.", ex);
                OnUpdateError(ex);
                OnUpdateCompleted(true, false, null);
            }
        }

        /// <summary>
        /// Skips the request once shutdown is flagged. Update catches its own exceptions, so the
        /// catches here rarely fire.
        /// </summary>
        private void ThCheckUpdate()
        {
            try
            {
                ClassLogger.Info("Update Prüfung");
                if (_isShutDown) return;
                Update();
            }
            catch (ThreadAbortException)
            {
                ClassLogger.Info("Thread Abort");
                OnUpdateCompleted(false, false, null);
            }
            catch (Exception ex)
            {
                ClassLogger.ErrorException("Fehler beim Prüfen für update.", ex);
                OnUpdateError(ex);
                OnUpdateCompleted(true, false, null);
            }
        }

        /// <summary>
        /// The server UTC date and time are cast to ushort parts for SystemTime.SetTime, dropping
        /// milliseconds. If that call throws, the interval from this response isn't applied.
        /// </summary>
        private void UpdateSettings(Extern.PlayerService.UpdateResponse response)
        {
            try
            {
                if(PlayerConfig.Settings.PlayerSettings.SyncTime)
                {
                    var date = response.ServerTimeUTC;
                    ClassLogger.Info("Systemzeit nach Serverzeit setzen");
                    SystemTime.SetTime((ushort)date.Day, (ushort)date.Month, (ushort)date.Year, (ushort)date.Hour, (ushort)date.Minute, (ushort)date.Second);
                }
                SetUpdateIntervall(response);
            }
            catch(Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        private void SetTimes(Extern.PlayerService.UpdateResponse response)
        {
            try
            {
                // Forwards the response's startup and shutdown schedules to clients.
                _server.PushMessage(new ClientMessage { MyCommand = ClientMessage.Command.SetTimes, Startup = response.StartupTimes, Shutdown = response.ShutDownTimes});
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        /// <summary>
        /// GetRequest runs before UpdateStarted is pushed, so the force flag is consumed even if
        /// the call then fails. A failed service call is only logged: no error or completion is
        /// pushed, and the loop retries after Updateintervall.
        /// </summary>
        private void Update()
        {
            try
            {
                var request = GetRequest();

                OnUpdateStarted();
                
                var updateresponse = Connector.Instance.Update(request);
                OnUpdateResponseReceived(updateresponse);
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        /// <summary>
        /// Response value is in seconds: 300 gives five minutes. With 0 or less, every one-second
        /// pass of the loop sends a request.
        /// </summary>
        private void SetUpdateIntervall(Extern.PlayerService.UpdateResponse response)
        {
            try
            {
                if(response != null)
                {
                    if(Updateintervall != TimeSpan.FromSeconds(response.UpdateIntervall))
                    {
                        Updateintervall = TimeSpan.FromSeconds(response.UpdateIntervall);
                        ClassLogger.Info("Changed Update Intervall: {0}", Updateintervall);
                    }
                }
            }
            catch(Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        #region Events
        
        public delegate void UpdateResponseReceivedHandler(object sender, Extern.PlayerService.UpdateResponse args);

        /// <summary>
        /// Raised by Update with whatever the service returned, including null. Init subscribes
        /// HandleResponse.
        /// </summary>
        public event UpdateResponseReceivedHandler UpdateResponseReceived;

        private void OnUpdateResponseReceived(Extern.PlayerService.UpdateResponse args)
        {
            // Copied to a local so an unsubscribe between the null check and the call can't leave
            // it null.
            UpdateResponseReceivedHandler handler = UpdateResponseReceived;
            if(handler != null)
                handler(this, args);
        }
        public delegate void ProcessUpdateHandler(object sender, Extern.PlayerService.UpdateResponse args);

        /// <summary>
        /// Raised at the end of HandleResponse; Init subscribes ProcessUpdateFiles.
        /// </summary>
        public event ProcessUpdateHandler ProcessUpdate;

        private void OnProcessUpdate(Extern.PlayerService.UpdateResponse args)
        {
            ProcessUpdateHandler handler = ProcessUpdate;
            if(handler != null)
                handler(this, args);
        }

        public delegate void CloseHandler(object sender, bool args);

        /// <summary>
        /// Raised only by Stop, with true.
        /// </summary>
        public event CloseHandler Close;

        private void OnClose(bool args)
        {
            CloseHandler handler = Close;
            if (handler != null)
                handler(this, args);
        }

        #endregion Events
    }
}
