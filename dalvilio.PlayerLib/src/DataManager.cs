/*
 * Acts as the player's client end of the named pipe "dalvilio.datamanager". It sends ServerMessage
 * commands such as check, force, start, stop, close and proxy-changed, and it receives
 * ClientMessage replies that OnServerMessage dispatches. Those replies drive the connection
 * indicator, log level, display content, screen times and console status. They also record when
 * updates were requested, completed or failed, and UpdateConsole later copies these times into the
 * console settings. A single lazily created instance wires its handlers and starts the pipe in its
 * constructor. Dispose stops and drops the pipe, and after that every command method returns
 * without sending.
 */
#region

using System;
using System.Reflection;
using System.Threading;
using dalvilio.Player.Datamanagement.IPC;
using dalvilio.Extensions;
using dalvilio.Extern.PlayerService;
using dalvilio.IOEx.Controller.MouseKeyboardActivity;
using dalvilio.IOEx.Network.ClickOnce;
using dalvilio.IOEx.IP;
using dalvilio.PlayerLib.Bildschirmzeiten;
using dalvilio.PlayerLib.Display;
using dalvilio.PlayerLib.Display.Console;
using dalvilio.Settings.AppKennung;
using dalvilio.Settings.Configuration;
using NamedPipeWrapper;
using NLog;

#endregion

namespace dalvilio.PlayerLib
{
    public class DataManager
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Lock object used only by Instance to serialise creation of the single DataManager.
        /// </summary>
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// Volatile so that the unlocked null check in Instance reads the reference written by
        /// another thread under the lock.
        /// </summary>
        private static volatile DataManager _instance;

        /// <summary>
        /// Outgoing messages are ServerMessage and incoming ones are ClientMessage; Dispose sets
        /// this to null, which is why the send methods use the null-conditional call.
        /// </summary>
        private NamedPipeClient<ClientMessage, ServerMessage> _client =
            new NamedPipeClient<ClientMessage, ServerMessage>("dalvilio.datamanager");

        private string _Mandantfield = string.Empty;

        /// <summary>
        /// Set by UpdateConsole from the console settings' Mandantid; assigning an equal value
        /// leaves the field untouched.
        /// </summary>
        public string Mandant
        {
            get => _Mandantfield;
            set
            {
                if (value == _Mandantfield)
                    return;

                _Mandantfield = value;
            }
        }

        /// <summary>
        /// Raised from UpdateCompleted with Show set to the update's error flag.
        /// </summary>
        public event ShowConnectionhandler ShowConnection;

        /// <summary>
        /// Exceptions from subscribers are logged as warnings, so a faulty handler cannot abort
        /// UpdateCompleted midway.
        /// </summary>
        public void RaiseShowConnection(ShowConnectionArgs args)
        {
            try
            {
                ShowConnection?.Invoke(this, args);
            }
            catch (Exception ex)
            {
                ClassLogger.Warn(ex);
            }
        }

        /// <summary>
        /// Stamped with DateTime.Now when an UpdateComplete message arrives, then shown by
        /// UpdateConsole as the last update time.
        /// </summary>
        private DateTime LastUpdateComplete { get; set; }

        /// <summary>
        /// Stamped when an UpdateStarted message arrives.
        /// </summary>
        private DateTime LastUpdateRequest { get; set; }

        /// <summary>
        /// Stamped when an UpdateError message arrives, together with LastUpdateException.
        /// </summary>
        private DateTime LastUpdateExceptionTime { get; set; }

        private Exception LastUpdateException { get; set; }


        private bool isDisposed;

        private string _appversion = string.Empty;


        /// <summary>
        /// Private, so instances come only through Instance; a failure while wiring or starting the
        /// pipe is logged, and the object is still returned.
        /// </summary>
        private DataManager()
        {
            try
            {
                _client.Connected += connection => ClassLogger.Info("Client connected");
                _client.Disconnected += connection => ClassLogger.Info("Client disconnected");
                _client.Error += ClientOnError;
                _client.ServerMessage += OnServerMessage;
                _client.Start();
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        private void ClientOnError(Exception exception)
        {
            ClassLogger.WarnException("Error in IPC", exception);
        }

        /// <summary>
        /// Idempotent: a second call sees isDisposed and returns, so the finalizer can call it
        /// after an explicit Dispose.
        /// </summary>
        public void Dispose()
        {
            if (isDisposed) return;

            if (_client != null)
            {
                _client.Stop();
                _client = null;
            }

            isDisposed = true;
        }

        /// <summary>
        /// Handles an UpdateComplete reply: it first updates the indicator, then the log level,
        /// then the display content, and finally it may start a software update check.
        /// </summary>
        private void UpdateCompleted(bool goterror, bool force, UpdateResponse updateResponse)
        {
            try
            {
                // For example, goterror = true gives Show = true, so subscribers show the
                // connection warning.
                RaiseShowConnection(new ShowConnectionArgs {Show = goterror});

                ClassLogger.Info("Datamanager completed an Update");

                // A null response stops processing after the indicator has been updated, so log
                // level and display stay unchanged.
                if (updateResponse == null)
                {
                    ClassLogger.Info("respone was null.");
                    return;
                }

                ClassLogger.Info(updateResponse.ToString());

                NlogUtil.ConfigLogLevel(updateResponse.UseLogLevel, updateResponse.LogLevel);

                // force makes the display reprocess the response even when the service reports no
                // content change.
                if (updateResponse.Update || force)
                {
                    // The display is brought to the top and a visible Kennung overlay is hidden
                    // before new content is applied.
                    DisplayManager.Instance.SetTopMost(true);

                    if (AppKennungManager.IsKennungVisible) AppKennungManager.ToggleKennung();

                    // Registration, response processing and content clearing run as one delegate
                    // on ThreadManager, so they keep this order relative to each other.
                    ThreadManager.Execute(() =>
                    {
                        ClassLogger.Info("Update found - set registred");
                        AppKennungManager.SetRegistered();
                        // Missing files or a failed update: the next poll is forced, so they are
                        // fetched again.
                        if (DisplayManager.Instance.ProcessUpdateResponse(updateResponse))
                            ForceNextUpdate();
                        DisplayManager.Instance.OnClearContent();
                    });
                }


                // ShouldUpdate is checked apart from Update and force, so a software update check
                // can start even when no content changed.
                if (updateResponse.ShouldUpdate)
                {
                    ClassLogger.Info("Es soll nach einem Software Update gesucht werden.");
                    UpdateManager.Instance.Update(Config<PlayerConfig>.Settings.SystemInfoSettings.AppKennung.ToString());
                }
            }
            catch (ThreadAbortException)
            {
                // A thread abort during processing is only logged at info level and not reported
                // as an error.
                ClassLogger.Info("ThreadAbort");
            }
            catch (Exception ex)
            {
                ClassLogger.ErrorException("Fehler bei UpdateCompleted.", ex);
            }
        }

        /// <summary>
        /// Copies the pipe's status snapshot and this player's local configuration into
        /// ConsoleManager's settings; any exception is logged as a warning, and fields set before
        /// the failure keep their new values.
        /// </summary>
        public void UpdateConsole(Extern.Objects.ConsoleGuiSettings args)
        {
            try
            {
                Instance.Mandant = args.Mandantid.ToString();

                ConsoleManager.Instance.Settings.LastCheckUpdate = LastUpdateComplete;
                ConsoleManager.Instance.Settings.LastCheckUpdateCheck = LastUpdateRequest;
                ConsoleManager.Instance.Settings.LastCheckUpdateError = LastUpdateExceptionTime;
                // Reads the version of the starter executable found next to the calling assembly
                // by swapping the file name in its path; if the path does not contain
                // "dalvilio.PlayerLib.dll", Replace leaves it unchanged and the calling assembly's
                // own version is read.
                ConsoleManager.Instance.Settings.Versionsnummer = Assembly
                    .LoadFile(Assembly.GetCallingAssembly().Location.Replace("dalvilio.PlayerLib.dll",
                        "dalvilio.Player.Starter.exe")).GetName().Version.ToString();
                ConsoleManager.Instance.Settings.AutoUpdateTime = UpdateManager.Instance.UpdateTime;
                ConsoleManager.Instance.Settings.AutoUpdate = UpdateManager.Instance.AutoUpdate;
                ConsoleManager.Instance.Settings.IsProxyEnabled = ProxyManager.Instance.UseProxy;
                ConsoleManager.Instance.Settings.RebootEnabled = Config<PlayerConfig>.Settings.PlayerSettings.UseReboot;
                ConsoleManager.Instance.Settings.RebootTime =
                    Config<PlayerConfig>.Settings.PlayerSettings.RebootTime.ToTimeSpan();
                // Portalname starts as the service URL and becomes "Offline" when offline mode is
                // configured.
                ConsoleManager.Instance.Settings.Portaladresse =
                    Config<PlayerConfig>.Settings.PlayerSettings.PlayerServiceUrl;
                ConsoleManager.Instance.Settings.Portalname =
                    Config<PlayerConfig>.Settings.PlayerSettings.PlayerServiceUrl;
                if (Config<PlayerConfig>.Settings.PlayerSettings.UseOffline)
                    ConsoleManager.Instance.Settings.Portalname = "Offline";

                ConsoleManager.Instance.Settings.WebEngine = Config<PlayerConfig>.Settings.PlayerSettings.SpotSettings.WebEngine;

                // A forced Kennung from the configuration takes precedence over the one held by
                // AppKennungManager.
                if (Config<PlayerConfig>.Settings.PlayerSettings.UseForceKennung)
                {
                    ConsoleManager.Instance.Settings.Bildschirmkennung = Config<PlayerConfig>.Settings.PlayerSettings.ForceKennung;
                } else
                {
                    ConsoleManager.Instance.Settings.Bildschirmkennung = AppKennungManager.Kennung;
                } 
            
                ConsoleManager.Instance.Settings.AktuelleDownloadrate = args.AktuelleDownloadrate;
                ConsoleManager.Instance.Settings.AktuellFilename = args.AktuellFilename;
                ConsoleManager.Instance.Settings.AktuellHeruntergeladenFile = args.AktuellHeruntergeladenFile;
                // The total downloaded amount is always reset to 0 here instead of being taken
                // from args.
                ConsoleManager.Instance.Settings.AktuellHeruntergeladenGesamt = 0;
                ConsoleManager.Instance.Settings.AnzahlFiles = args.AnzahlFiles;
                ConsoleManager.Instance.Settings.AnzahlFilesFertig = args.AnzahlFilesFertig;
                ConsoleManager.Instance.Settings.DownloadzeitVerbleibendFile = args.DownloadzeitVerbleibendFile;
                ConsoleManager.Instance.Settings.GroesseFile = args.GroesseFile;
                ConsoleManager.Instance.Settings.AktuelleDownloadrate = args.AktuelleDownloadrate;
                ConsoleManager.Instance.Settings.Mandantname = args.Mandantname;
                ConsoleManager.Instance.Settings.Mandantid = args.Mandantid;
                ConsoleManager.Instance.Settings.Bildschirmname = args.Bildschirmname;
                ConsoleManager.Instance.Settings.BildschirmVersionsnummer = args.BildschirmVersionsnummer;
                ConsoleManager.Instance.Settings.Verbindungsstatus = args.Verbindungsstatus;
            }
            catch (Exception e)
            {
                ClassLogger.Warn(e);
            }
        }

        /// <summary>
        /// Computed once from the executing assembly and cached; an empty or whitespace cache
        /// triggers the lookup again.
        /// </summary>
        private string AppVersion
        {
            get
            {
                if (_appversion.IsNullOrEmptyOrWhiteSpace())
                {
                    _appversion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                }

                return _appversion;
            }
        }

        /// <summary>
        /// Stops the pipe client if Dispose was never called explicitly.
        /// </summary>
        ~DataManager()
        {
            Dispose();
        }

        /// <summary>
        /// Double-checked locking: the outer check avoids the lock once the instance exists, and
        /// the inner check stops two threads that both saw null from each creating one.
        /// </summary>
        public static DataManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new DataManager();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Sends ForceNext with CheckForUpdate set, so the service runs a forced check on its next
        /// poll; UpdateCompleted uses this when processing the response fails.
        /// </summary>
        public void ForceNextUpdate()
        {
            if (isDisposed) return;
            _client?.PushMessage(new ServerMessage {Command = ServerMessage.Commands.ForceNext, CheckForUpdate = true});
        }

        /// <summary>
        /// force is passed through as the message's CheckForUpdate flag.
        /// </summary>
        public void CheckForUpdate(bool force)
        {
            if (isDisposed) return;
            ClassLogger.Debug($"CheckForUpdate - {force}");
            _client?.PushMessage(new ServerMessage {Command = ServerMessage.Commands.CheckUpdate, CheckForUpdate = force});
        }

        public void StopUpdate()
        {
            if (isDisposed) return;
            _client?.PushMessage(new ServerMessage {Command = ServerMessage.Commands.Stop});
        }

        public void StartUpdate()
        {
            if (isDisposed) return;
            _client?.PushMessage(new ServerMessage {Command = ServerMessage.Commands.Start});
        }

        /// <summary>
        /// Unsubscribes the error handler before stopping, so errors raised during shutdown are not
        /// logged as IPC errors. Close is sent only over a live connection. Unlike Dispose, it
        /// leaves _client set and isDisposed false.
        /// </summary>
        public void Close()
        {
            if (isDisposed) return;
            if (_client == null) return;
            _client.Error -= ClientOnError;
            if (_client.IsConnected)
            {
                _client?.PushMessage(new ServerMessage {Command = ServerMessage.Commands.Close});
            }

            _client?.Stop();
        }

        public void ProxyChanged()
        {
            if (isDisposed) return;
            _client?.PushMessage(new ServerMessage {Command = ServerMessage.Commands.ProxyChanged});
        }

        /// <summary>
        /// Dispatches each incoming ClientMessage by its command; an unknown command throws
        /// ArgumentOutOfRangeException back to the pipe client's message callback.
        /// </summary>
        private void OnServerMessage(NamedPipeConnection<ClientMessage, ServerMessage> connection, ClientMessage message)
        {
            switch (message.MyCommand)
            {
                case ClientMessage.Command.SetTimes:
                    BildschirmzeitenManager.Instance.SetTimes(message.Shutdown, message.Startup);
                    break;

                case ClientMessage.Command.UpdateConsole:
                    UpdateConsole(message.ConsoleSettings);
                    break;

                case ClientMessage.Command.UpdateComplete:
                    // The completion time is stamped before UpdateCompleted runs, so it is
                    // recorded even when processing later fails or returns early on a null
                    // response.
                    LastUpdateComplete = DateTime.Now;
                    UpdateCompleted(message.GotError, message.Force, message.Response);
                    break;

                case ClientMessage.Command.UpdateStarted:
                    // The start of an update also resets the mouse and keyboard activity tracking.
                    MouseKeyboardActivityManager.Instance.Reset();
                    LastUpdateRequest = DateTime.Now;
                    break;

                case ClientMessage.Command.UpdateError:
                    LastUpdateException = message.UpdateException;
                    LastUpdateExceptionTime = DateTime.Now;
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Signature used by ShowConnection subscribers.
        /// </summary>
        public delegate void ShowConnectionhandler(object sender, ShowConnectionArgs args);

        public class ShowConnectionArgs : EventArgs
        {
            /// <summary>
            /// True asks subscribers to show the connection indicator; it takes the GotError flag
            /// of the completed update.
            /// </summary>
            public bool Show = false;
        }
    }
}
