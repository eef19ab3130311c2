using System;
using System.Deployment.Application;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using NLog;
using NLog.Config;
using dalvilio.CefSharpHelper;
using dalvilio.Extensions;
using dalvilio.Extern.Communication;
using dalvilio.Extern.Objects;
using static dalvilio.Extern.Objects.Status;
using dalvilio.Imaging;
using dalvilio.IOEx.Controller.MouseKeyboardActivity;
using dalvilio.IOEx.Files;
using dalvilio.IOEx.IP;
using dalvilio.IOEx.Network;
using dalvilio.IOEx.Network.ClickOnce;
using dalvilio.Player.Starter.Properties;
using dalvilio.PlayerLib;
using dalvilio.PlayerLib.Display;
using dalvilio.PlayerLib.Display.Console;
using dalvilio.PlayerLib.Plugins;
using dalvilio.PlayerLib.Tageswechsel;
using dalvilio.Settings.AppKennung;
using dalvilio.Settings.Configuration;
using dalvilio.Settings.Themes;
using dalvilio.SystemEx;
using SystemCommands = dalvilio.SystemEx.SystemCommands;
using Application = System.Windows.Forms.Application;
using File = System.IO.File;
using FileStream = System.IO.FileStream;
using FileMode = System.IO.FileMode;
using Keys = System.Windows.Forms.Keys;
using StreamWriter = System.IO.StreamWriter;
using Path = System.IO.Path;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using dalvilio.Player.Starter.Meldungen;

namespace dalvilio.Player.Starter
{
    public class ClsApplicationManager
    {
        #region Objects

        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();
        private static readonly object SyncRoot = new object();
        private readonly HealthCheck _dataManagerCheck = new HealthCheck("dalvilio.DataManager", 30);

        private readonly HealthCheck _playerHealthCheck = new HealthCheck("dalvilio.Player", 30);
        private readonly Timer _reboottimer = new Timer();
  
        private readonly Timer _tageswechsel = new Timer();

        #endregion

        #region private fields
        private volatile static ClsApplicationManager _instance;
        private TimeSpan _updateintervall = TimeSpan.FromSeconds(60);
        private string _appversion = string.Empty;
        /// <summary>
        /// True wenn applikation über ClickOnce installiert wurde
        /// </summary>
        private bool _IsNetworkDeployedfield;

        private bool _acceptkeys = true;
        private bool _topmost = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClsApplicationManager"/> class.
        /// </summary>
        private ClsApplicationManager()
        {
            // When the data manager health check fails, the background process is started again,
            // so the check keeps that service supervised.
            _dataManagerCheck.FailedAction = StartDatamanager;
            DebugMode = Environment.GetCommandLineArgs().Any(x => x.Contains("DEBUG"));
        }

        #endregion

        #region Event

        public delegate void ShowConnectionLampHandler(object sender, bool args);

        public event ShowConnectionLampHandler ShowConnectionLamp;

        private void OnShowConnectionLamp(bool args)
        {
            var handler = ShowConnectionLamp;
            handler?.Invoke(this, args);
        }

        #endregion

        #region Properties
        public static ClsApplicationManager Instance
        {
            get
            {
                // Double-checked locking: the volatile field makes the unlocked read see a fully
                // built instance, and the second check under the lock stops two threads from each
                // creating one.
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new ClsApplicationManager();
                        }
                    }
                }
                return _instance;
            }
        }

        public TimeSpan Updateintervall
        {
            get
            {
                return _updateintervall;
            }
            set
            {
                _updateintervall = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is network deployed.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is network deployed; otherwise, <c>false</c>.
        /// </value>
        public bool IsNetworkDeployed
        {
            get
            {
                return _IsNetworkDeployedfield;
            }
            set { _IsNetworkDeployedfield = value; }
        }


        /// <summary>
        /// Gibt die Version zurück
        /// </summary>
        /// <returns>Die aktuell verwendete VersionsNr der Assembly</returns>
        // ReSharper disable InconsistentNaming
        private string AppVersion
        {
            get
            {
                if (_appversion.IsNullOrEmptyOrWhiteSpace())
                {
                    _appversion = System.Reflection.Assembly.GetAssembly(typeof(ClsApplicationManager)).GetName().Version.ToString();
                }

                return _appversion;
            }
        }

        public string AppName
        {
            get
            {
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            }
        }

        private bool DebugMode { get; set; }

        /// <summary>
        /// Set once ExitApplication runs, so closing the main window during its shutdown does not
        /// run it again.
        /// </summary>
        public bool IsExiting { get; private set; }
        #endregion

        private void SetPlayerService()
        {
            try
            {
                if (!Config<PlayerConfig>.Settings.PlayerSettings.UsePlayerServiceUrl)
                {
                    Config<PlayerConfig>.Settings.PlayerSettings.PlayerServiceUrl = "https://playerservice.example";
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        private void SetUpdate()
        {
            try
            {
                // Zero is set first so that, when auto update is off or loading fails, the update
                // manager never keeps an earlier check time.
                UpdateManager.Instance.UpdateTime = TimeSpan.FromSeconds(0);
                Config<UpdateConfig>.Settings.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "dalvilio"));
                if (Config<UpdateConfig>.Settings.UpdateSettings.AutoUpdate)
                {
                    // Without a fixed check time, a random time between 00:00:00 and 01:58:58 is
                    // picked; Random.Next has an exclusive upper bound, so the hour is 0 or 1 and
                    // the minute and second run 0..58. This spreads the update checks of many
                    // players.
                    if (!Config<UpdateConfig>.Settings.UpdateSettings.UseCheckTime)
                    {
                        //Angegebene updatezeit wird nicht genutzt
                        Time timeanfangs = new Time();
                        Random rndm = new Random();
                        timeanfangs = timeanfangs.AddSeconds(rndm.Next(0, 59));
                        timeanfangs = timeanfangs.AddMinutes(rndm.Next(0, 59));
                        timeanfangs = timeanfangs.AddHours(rndm.Next(0, 2));
                        // The random time is stored and saved below, so the same player keeps the
                        // same check time until the setting changes.
                        Config<UpdateConfig>.Settings.UpdateSettings.Checktime = timeanfangs;
                    }

                    Time checktime = Config<UpdateConfig>.Settings.UpdateSettings.Checktime;
                    // Only the time-of-day parts are used; for example a check time of 1:23:45
                    // becomes a TimeSpan of 01:23:45.
                    UpdateManager.Instance.UpdateTime = new TimeSpan(checktime.Hours, checktime.Minutes, checktime.Seconds);
                    UpdateManager.Instance.AutoUpdate = true;
                    UpdateManager.Instance.StartUpdate(Config<PlayerConfig>.Settings.SystemInfoSettings.AppKennung.ToString());
                }

                Config<UpdateConfig>.Settings.Save();
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        private void SetTime()
        {
            try
            {
                // In offline mode the time is not synchronised, since the sync service is not
                // reachable.
                if (Config<PlayerConfig>.Settings.PlayerSettings.UseOffline)
                {
                    return;
                }
                
                if (Config<PlayerConfig>.Settings.PlayerSettings.SyncTime)
                {
                    ClassLogger.Info("Systemzeit wird Synchronisiert...");
                    // The sync URL in the settings is overwritten with the fixed service address
                    // before every sync, so a configured value has no effect.
                    Config<PlayerConfig>.Settings.PlayerSettings.TimeSyncUrl = "http://timesync.example/Time.asmx";
                    dalvilio.TimeSync.TimeSyncManager.Instance.ServiceUrl = Config<PlayerConfig>.Settings.PlayerSettings.TimeSyncUrl;
                    ClassLogger.Info("TimeSyncurl wurde gesetzt auf: {0}", dalvilio.TimeSync.TimeSyncManager.Instance.ServiceUrl);
                    dalvilio.TimeSync.TimeSyncManager.Instance.SyncTime();
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        private void StartDatamanager()
        {
            try
            {
                // The health-check client is connected before the process is started, so the new
                // process finds a listener.
                if (!_dataManagerCheck.IsClientConnected())
                {
                    _dataManagerCheck.ConnectClient();
                }

                // Older instances of the data manager are ended first, so only one copy runs after
                // a restart triggered by the health check.
                SystemCommands.KillMyOldProcesses("dalvilio.Player.Datamanagement");

                Process.Start(new ProcessStartInfo(@"dalvilio.Player.Datamanagement.exe")
                {
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    WindowStyle = ProcessWindowStyle.Minimized,
                });
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        private void StopDataManager()
        {
            try
            {
                // The in-process data manager is stopped and disposed before the external process
                // is killed; after Dispose, DataManager.Instance is not used again in this class.
                DataManager.Instance.StopUpdate();
                DataManager.Instance.Close();
                DataManager.Instance.Dispose();

                _dataManagerCheck?.DisconnectClient();
                SystemCommands.KillProcess("dalvilio.Player.Datamanagement");
                
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        public void ForceUpdate()
        {
            try
            {
                // In offline mode no content update is requested.
                if (!Config<PlayerConfig>.Settings.PlayerSettings.UseOffline)
                {
                    DataManager.Instance.CheckForUpdate(true);
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler bei ForceUpdate");
            }
        }

        private void DeCompressRes()
        {
            try
            {
                var path = Path.GetDirectoryName(Application.ExecutablePath);
                // GetDirectoryName can return null or empty for a root path; in that case nothing
                // is unpacked.
                if (!string.IsNullOrEmpty(path))
                {
                    var file = new dalvilio.IOEx.Files.File
                    {
                        Path = path,
                        Name = "web",
                        Extension = ".zip"
                    };

                    if (file.Exists())
                    {
                        // The web archive is unpacked next to the executable; the true argument is
                        // passed on every start, so the files are written again each time.
                        file.DeCompress(path, true);
                    }
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Could not decompress Ressources.");
            }
        }

        public void InitApplication()
        {
            ClassLogger.Warn("Anwendung wird initialisiert");

            // ClickOnce state is read once at start and kept in the field; later changes are not
            // picked up.
            IsNetworkDeployed = ApplicationDeployment.IsNetworkDeployed;

            ClassLogger.Warn("Anwendungsversion: {0}", AppVersion);

            // The player health check starts first, so the watchdog sees the player even while the
            // long init sequence is still running.
            _playerHealthCheck.StartService();

            //--------------------------------------------------
            DeCompressRes();

            //--------------------------------------------------
            ClassLogger.Info("Clear old Clickonce versions");
            ClearCache.ClearOldVersions();

            //--------------------------------------------------
            // alte inhalte löschen
            ContentManager.Instance.CheckOldDirectorys();

            //-----------------------------------------------------
            // Alte Logfiles löschen
            ContentManager.Instance.ClearOldLogFiles(Path.Combine(Config<PlayerConfig>.Settings.PlayerSettings.Root, "Log"));

            //-----------------------------------------------------
            // Systeminformationen
            SystemInfo.Instance.Refresh();

            //-----------------------------------------------------
            // Console
            ConsoleManager.Instance.Init();
            // The video renderer setting is checked after the console is initialised and before
            // any display is created.
            Config<PlayerConfig>.Settings.PlayerSettings.CheckVideoRender();

            //-----------------------------------------------------
            // init Theme
            ThemeManager.Instance.Init();

            //-----------------------------------------------------
            // Themefiles extrahieren
            if (dalvilio.Settings.Themes.StdTheme.StdTheme.Extract(ThemeManager.Instance.RootPath))
            {
                // Once the standard theme files have been extracted, the theme manager is
                // initialised again so that it picks up the new files.
                ThemeManager.Instance.Init();
            }

            //-----------------------------------------------------
            // initialisiere Playerservice    
            SetPlayerService();

            //-----------------------------------------------------
            //  update config.xml  
            SetUpdate();

            ConsoleManager.Instance.Settings.Releasetype = "Release";
            // The default proxy is set before time sync, the identity and CefSharp, since they can
            // use the network.
            ProxyManager.Instance.SetDefaultProxy();

            //-----------------------------------------------------
            // sync time
            SetTime();

            //-----------------------------------------------------
            // definiere Kennung
            AppKennungManager.Init(AppName, Config<PlayerConfig>.Settings.SystemInfoSettings.AppKennung, Properties.Settings.Default.WithHardwareCheck, Properties.Settings.Default.FileBasedKennung);

            //-----------------------------------------------------
            // Init CefSharp
            CefManager.InitCore(PlayerPaths.Instance.ExecutePath);

            //-----------------------------------------------------
            // Display init
            DisplayManager.Instance.Init();
            // When the display asks for it, old files are removed both from the content root and
            // from its Navigation subfolder.
            DisplayManager.Instance.ClearContent += (sender) =>
            {
                var dataroot = Config<PlayerConfig>.Settings.PlayerSettings.ContentRoot;

                ContentManager.Instance.ClearPathFromOldFiles(dataroot);
                ContentManager.Instance.ClearPathFromOldFiles(Path.Combine(dataroot, "Navigation"));
            };


            //------------------------------------------------
            // Mausaktivitäten
            if (Config<PlayerConfig>.Settings.PlayerSettings.HideMouse)
            {
                SystemCommands.HideMouse();
            }

            //--------------------------------------------------
            // Taskbar und Startmenü ausblenden
            if (!DebugMode && Properties.Settings.Default.HideTaskBar)
            {
                SystemCommands.HideStartMenu();
                SystemCommands.HideTaskbar();
            }

            //--------------------------------------------------
            // Bildschirmschoner ausschalten
            if (Properties.Settings.Default.DisableScreenSaver)
            {
                SystemCommands.SetScreensaver(false);
            }
            
            // The day-change timer rechecks the active playlist and requests a content update.
            _tageswechsel.TimerElapsed += _tageswechsel_TimerElapsed;
            _tageswechsel.Start();

            //------------------------------------------------
            // Reboot 

            _reboottimer.TimerElapsed += (sender) => SystemCommands.RebootComputer();
            ConsoleManager.Instance.Settings.RebootTime = TimeSpan.FromSeconds(0);

            if (Config<PlayerConfig>.Settings.PlayerSettings.UseReboot)
            {
                // The reboot time is turned into a total range and handed to the timer.
                var range = Config<PlayerConfig>.Settings.PlayerSettings.RebootTime.GetRangeTotal();

                _reboottimer.Start(range);
            }

            //--------------------------------------------------
            // Eventsubscribe
            MouseKeyboardActivityManager.Instance.KeyDownEvent += KeylistenerKeyDown;
            //----------------------------------------------
            // systemdaten setzen
            Config<PlayerConfig>.Settings.SystemInfoSettings.AppVersion = AppVersion;
            Config<PlayerConfig>.Settings.SystemInfoSettings.AppName = AppName;
            // The identity from the manager overwrites the configured value before logging, the
            // data manager start and the update check, which all read it.
            Config<PlayerConfig>.Settings.SystemInfoSettings.AppKennung = AppKennungManager.Kennung;
            //------------------------------------------------------
            // proxy
            if (ProxyManager.Instance.UseProxy)
            {
                ProxyManager.Instance.GetProxy();
            }

            ClassLogger.Warn("Kennung {0} - ForceKennung {1}  - ForceKennung Active:{2}", Config<PlayerConfig>.Settings.SystemInfoSettings.AppKennung, Config<PlayerConfig>.Settings.PlayerSettings.ForceKennung, Config<PlayerConfig>.Settings.PlayerSettings.UseForceKennung);
            ClassLogger.Warn("PlayerService: {0}", Config<PlayerConfig>.Settings.PlayerSettings.PlayerServiceUrl);
            // The data manager starts only after the proxy and identity are set, since its process
            // reads the saved configuration.
            Config<PlayerConfig>.Settings.Save();
            StartDatamanager();
            DataManager.Instance.UpdateConsole(new ConsoleGuiSettings());

            //----------------------------------------------
            // Copy to Autostart
            if (Properties.Settings.Default.CopyToAutoStart)
            {
                ClassLogger.Info("Applikation wird in den Autostart kopiert.");
                ThreadManager.Execute(() => ContentManager.Instance.CopyToAutostart());
            }

            //----------------------------------------------------------
            // init Plugins
            ClassLogger.Info("Init abgeschlossen");
            PluginsManager.Instance.LoadPlugins(Config<PlayerConfig>.Settings.PlayerSettings.PluginRoot);

            DataManager.Instance.ShowConnection += (sender, args) => OnShowConnectionLamp(args.Show);
            ClassLogger.Warn("Check Update ...");
            // The application update check uses the identity that was just set.
            UpdateManager.Instance.Update(Config<PlayerConfig>.Settings.SystemInfoSettings.AppKennung.ToString());
          
            // The wallpaper is set in the background, because SetDesktop waits for BGInfo to exit.
            ThreadManager.Execute(SetDesktop);

            ClassLogger.Info("Check for Reinstall");
            var reinstalstatus = Reinstaller.CheckForUpdates(false);
            ClassLogger.Info("Reinstall status: {0}", reinstalstatus);
            // After a finished reinstall the current instance shuts down.
            if (reinstalstatus == InstallStatus.Success)
            {
                ClassLogger.Info("Reinstall done");
                ExitApplication();
            }
        }

        public void KeylistenerKeyDown(object sender, KeyEventArgs e)
        {
            var key = e.KeyCode;

            // While the window is minimised through F11, only F11 gets through, so the player can
            // be brought back while every other maintenance hotkey stays inactive.
            if (!_acceptkeys && key != Keys.F11)
            {
                e.Handled = false;
                return;
            }

            // The key is handled on the UI thread because the handlers touch WPF windows; the Ctrl
            // and Alt state is read now, at hook time, not when the UI call runs.
            var ctrldown = MouseKeyboardActivityManager.Instance.IsControlDown;
            var altdown = MouseKeyboardActivityManager.Instance.IsAltDown;
            ThreadManager.OnUi(() => KeyDown(key, ctrldown, altdown));
            // With the hook disabled in the settings, the key is marked unhandled so it still
            // reaches other applications; otherwise Handled keeps whatever value the hook set.
            if (!Config<PlayerConfig>.Settings.PlayerSettings.HookEnabled)
            {
                e.Handled = false;
            }
        }

        public void Restart()
        {
            try
            {
                // Shutdown comes before the restart is triggered, so helper processes and the hook
                // are released first.
                ExitApplication();
                PlayerLib.Functionality.RestartApplication(Path.GetDirectoryName(Application.ExecutablePath));
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        private void KeyDown(Keys key, bool ctrldown, bool altdown)
        {
            ClassLogger.Info("Keydown {0}", key);

            // Conditions use the non-short-circuit '&', so ctrldown, altdown and the key
            // comparison are all evaluated; with bools the result is the same as '&&', only the
            // evaluation order differs.
            try
            {
                // Lösche Datein

                if (ctrldown & altdown & key == Keys.L)
                {
                    try
                    {
                        ClassLogger.Warn("Zurücksetzen");
                        // The root path is read before the reset, and the whole folder tree below
                        // it is then deleted.
                        var root = Config<PlayerConfig>.Settings.PlayerSettings.Root;

                        ClassLogger.Warn("Daten werden zurückgesetzt");
                        Config<PlayerConfig>.Settings.PlayerSettings.UseForceKennung = false;
                        Config<PlayerConfig>.Settings.PlayerSettings.UsePlayerServiceUrl = false;

                        // The identity is reset and toggled before the settings are saved, so the
                        // saved configuration already holds the reset values.
                        AppKennungManager.Reset();
                        AppKennungManager.ToggleKennung();

                        Config<PlayerConfig>.Settings.Save();
                        Directory.Delete(root, true);

                        ClassLogger.Info("Applikation wird neu gestartet");
                        Restart();
                    }
                    catch (Exception ex)
                    {
                        ClassLogger.Error(ex, "Fehler beim Zurücksetzen der Daten");
                    }
                }

                //  Restart Application
                if (ctrldown & altdown & key == Keys.R)
                {
                    try
                    {
                        ClassLogger.Warn("RESTART");
                        Restart();
                    }
                    catch (Exception ex)
                    {
                        ClassLogger.Error(ex, "Fehler beim Zurücksetzen der Daten");
                    }
                }

                //ProxySettings
                if (ctrldown & altdown && key == Keys.P)
                {
                    try
                    {
                        ProxyManager.Instance.SetDefaultProxy();
                        // The hook is turned off while the proxy dialog is open, so the keyboard
                        // works in the dialog; PwindOnClosed turns it back on.
                        MouseKeyboardActivityManager.Instance.HookEnabled = false;

                        ClassLogger.Info("Proxyeinstellungen anzeigen");
                        SystemCommands.ShowMouse();
                        

                        var pwind = new ProxyWindow()
                        {
                            ProxyDomaene = ProxyManager.Instance.Domain,
                            ProxyPassword = ProxyManager.Instance.Password,
                            ProxyPort = ProxyManager.Instance.Port,
                            ProxyServer = ProxyManager.Instance.Server,
                            UseProxy = ProxyManager.Instance.UseProxy,
                            ProxyUserName = ProxyManager.Instance.UserName
                        };

                        ConsoleManager.Instance.Hide();
                        AppKennungManager.HideKennung();

                        pwind.Closed += PwindOnClosed;
                        pwind.Topmost = true;
                        // ShowDialog blocks until the dialog closes, so PwindOnClosed has already
                        // run when the call returns.
                        pwind.ShowDialog();

                        pwind.Topmost = true;
                    }
                    catch (Exception ex)
                    {
                        ClassLogger.Error(ex, "Fehler beim Anzeigen der Proxyeinstellungen");
                    }
                }

                switch (key)
                {
                    case Keys.F1:
                        if (altdown)
                        {
                            DisplayManager.Instance.ToggleSetInfo();
                        }
                        else
                        {
                            if (ctrldown)
                            {
                                DisplayManager.Instance.ToggleSetBorder();
                            }
                            else
                            {
                                ClassLogger.Warn("F1 - Show help");
                                LogHelp();
                            }
                        }
                        break;

                    case Keys.F3:
                        ClassLogger.Warn("F3 - Toggle Console");
                        ConsoleManager.Instance.Toggle();
                        break;

                    case Keys.F4:
                        ClassLogger.Warn("F4 - Force Close Application");
                        ExitApplication();
                        break;

                    case Keys.F5:
                        if (!Config<PlayerConfig>.Settings.PlayerSettings.UseOffline)
                        {
                            ClassLogger.Warn("F5 - Force Content Update");
                            // Ctrl+F5 starts the external content cleaner and exits, so the
                            // cleaner can work on files this process no longer holds.
                            if (ctrldown)
                            {
                                ClassLogger.Info("Control betätigt. Zurücksetzen von Content und Playlist");
                                Process.Start("dalvilio.ClearContent.exe");
                                ExitApplication();
                            }
                            else
                            {
                                DataManager.Instance.StartUpdate();
                                ForceUpdate();
                            }
                        }
                        break;

                    case Keys.F6:
                        ClassLogger.Warn("F6 - Debug Programm");
                        if (altdown)
                        {
                            // Alt+F6 does nothing after logging.
                            return;
                        }
                        SystemCommands.DebugProcess(string.Empty, LogLevel.Warn);
                        break;

                    case Keys.F7:
                        ClassLogger.Warn("F7 - Show Mouse/Hide Mouse");
                        if (Config<PlayerConfig>.Settings.PlayerSettings.HideMouse)
                        {
                            SystemCommands.ShowMouse();
                            Config<PlayerConfig>.Settings.PlayerSettings.HideMouse = false;
                            Config<PlayerConfig>.Settings.Save();
                        }
                        else
                        {
                            SystemCommands.HideMouse();
                            Config<PlayerConfig>.Settings.PlayerSettings.HideMouse = true;
                            Config<PlayerConfig>.Settings.Save();
                        }

                        break;

                    case Keys.F8:
                        ClassLogger.Warn("F8 - Toggle Logging");

                        // The F8 variants first turn off every level each rule has and then turn
                        // on one: none for Ctrl, Info for Alt, Warn otherwise. Later on, Levels
                        // only lists the enabled level.
                        if (ctrldown)
                        {
                            //toggle off
                            foreach (var rule in LogManager.Configuration.LoggingRules)
                            {
                                // add all levels to be ignored
                                foreach (var level in rule.Levels)
                                {
                                    rule.DisableLoggingForLevel(level);
                                }
                            }
                        }
                        else if (altdown)
                        {
                            //toggle info
                            foreach (var rule in LogManager.Configuration.LoggingRules)
                            {
                                // add all levels to be ignored
                                foreach (var level in rule.Levels)
                                {
                                    rule.DisableLoggingForLevel(level);
                                }

                                rule.EnableLoggingForLevel(LogLevel.Info);
                            }
                        }
                        else
                        {
                            //toggle warn
                            foreach (var rule in LogManager.Configuration.LoggingRules)
                            {
                                // add all levels to be ignored
                                foreach (var level in rule.Levels)
                                {
                                    rule.DisableLoggingForLevel(level);
                                }

                                rule.EnableLoggingForLevel(LogLevel.Warn);
                            }
                        }
                        // Update the Loggerr
                        LogManager.ReconfigExistingLoggers();
                       
                        break;

                    case Keys.F9:
                        ClassLogger.Warn("F9 - Force Application Update");
                        UpdateManager.Instance.Update(Config<PlayerConfig>.Settings.SystemInfoSettings.AppKennung.ToString());
                        break;

                    case Keys.F10:
                        ClassLogger.Warn("F10 - Show Kennung");
                        AppKennungManager.ToggleKennung();
                        break;

                    case Keys.F11:
                        ClassLogger.Warn("F11 - Minimize");
                        // This toggle only looks at Maximized; any other window state counts as
                        // minimised and is maximised.
                        if (DisplayManager.Instance.AppMainWindow.WindowState == WindowState.Maximized)
                        {
                            ClassLogger.Info("Fenster wird Minimiert");
                            SystemCommands.ShowMouse();
                            SystemCommands.ShowStartMenu();
                            SystemCommands.ShowTaskbar();
                            DisplayManager.Instance.AppMainWindow.WindowState = WindowState.Minimized;
                            DisplayManager.Instance.AppMainWindow.Visibility = Visibility.Collapsed;

                            if (ConsoleManager.Instance.Settings.Sichtstatus == FrontState.Normal)
                            {
                                ConsoleManager.Instance.Toggle();
                            }

                            // While minimised, only F11 is accepted; see KeylistenerKeyDown.
                            _acceptkeys = false;
                        }
                        else
                        {
                            ClassLogger.Info("Fenster wird Maximiert");
                            if (Config<PlayerConfig>.Settings.PlayerSettings.HideMouse)
                            {
                                SystemCommands.HideMouse();
                            }

                            if (!DebugMode)
                            {
                                SystemCommands.HideStartMenu();
                                SystemCommands.HideTaskbar();
                            }

                            DisplayManager.Instance.AppMainWindow.WindowState = WindowState.Maximized;
                            DisplayManager.Instance.AppMainWindow.Visibility = Visibility.Visible;
                            DisplayManager.Instance.AppMainWindow.Topmost = true;
                            _acceptkeys = true;
                        }
                        break;

                    case Keys.D:
                        if (ctrldown)
                        {
                            ClassLogger.Info("Ctrl + D  Screnshot ");
                            var window = DisplayManager.Instance.AppMainWindow;
                            // The bitmap is sized from the window's Width and Height at 96 dpi; a
                            // NaN size, as with auto-sized windows, cannot be converted.
                            var renderTargetBitmap = new RenderTargetBitmap(window.Width.ToInt(), window.Height.ToInt(), 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
                            renderTargetBitmap.Render(window);

                            var kennung = Config<PlayerConfig>.Settings.SystemInfoSettings.AppKennung;
                            if (Config<PlayerConfig>.Settings.PlayerSettings.UseForceKennung)
                            {
                                kennung = Config<PlayerConfig>.Settings.PlayerSettings.ForceKennung;
                            }

                            var t = DateTime.Now;
                            // Date and time parts are not zero-padded, for example 5.3.2024 at
                            // 9:07:02 gives 532024_972; different times can therefore give the
                            // same file name.
                            renderTargetBitmap.SaveToPng(Path.Combine(Config<PlayerConfig>.Settings.PlayerSettings.ApplicationRoot, String.Format("{0}_{1}{2}{3}_{4}{5}{6}.png", kennung, t.Day, t.Month, t.Year, t.Hour, t.Minute, t.Second)));
                            Clipboard.SetImage(renderTargetBitmap);
                        }
                        break;

                    case Keys.T:
                        if (ctrldown)
                        {
                            _topmost = !_topmost;
                            DisplayManager.Instance.AppMainWindow.Topmost = _topmost;
                        }
                        break;

                    case Keys.F12:
                        ClassLogger.Warn("F12 - Open Application Folders");
                        if (ctrldown)
                        {
                            ClassLogger.Warn("Open Execute Path");
                            Process.Start("explorer", PlayerPaths.Instance.ExecutePath);
                        }
                        else if (altdown)
                        {
                            ClassLogger.Warn("Open Config Path");
                            Process.Start("explorer", PlayerPaths.Instance.ConfigPath);
                        }
                        else
                        {
                            ClassLogger.Warn("Open Root Path dalvilioplayer");
                            Process.Start("explorer", PlayerPaths.Instance.Root);
                        }
                        break;

                    case Keys.F2:
                        
                        break;
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler: Tastendruck.");

                // After an error the mouse and the hook are restored, in case a handler stopped
                // halfway through the proxy dialog.
                if (Config<PlayerConfig>.Settings.PlayerSettings.HideMouse)
                {
                    SystemCommands.HideMouse();
                }
                MouseKeyboardActivityManager.Instance.HookEnabled = true;
            }
        }

        private void PwindOnClosed(object sender, EventArgs eventArgs)
        {
            // The sender is always a ProxyWindow, because this handler is attached only in the
            // Ctrl+Alt+P branch.
            var window = (ProxyWindow)sender;
            ProxyManager.Instance.Domain = window.ProxyDomaene;
            ProxyManager.Instance.Password = window.ProxyPassword;
            ProxyManager.Instance.Port = window.ProxyPort;
            ProxyManager.Instance.Server = window.ProxyServer;
            ProxyManager.Instance.UseProxy = window.UseProxy;
            ProxyManager.Instance.UserName = window.ProxyUserName;
            ProxyManager.Instance.Save();

            if (Config<PlayerConfig>.Settings.PlayerSettings.HideMouse)
            {
                SystemCommands.HideMouse();
            }
            MouseKeyboardActivityManager.Instance.HookEnabled = true;
            // The proxy is applied again after saving, and the data manager is told about it so it
            // picks up the new proxy.
            ProxyManager.Instance.SetDefaultProxy();
            DataManager.Instance.ProxyChanged();
        }

        private void LogHelp()
        {
            ClassLogger.Warn("The Following Shortcuts are available:");
            ClassLogger.Warn("--------------------------------------");
            ClassLogger.Warn("F1 - Show Help (this info)");
            ClassLogger.Warn("F1 +  ALT - Show Infos inside Sectors");
            ClassLogger.Warn("F3 - Show the Application Console");
            ClassLogger.Warn("F4 - Close the Application");
            ClassLogger.Warn("F5 - Force an Content Update");
            ClassLogger.Warn("F5 + Ctrl - Force an Content Update and clear the Content folder before.");
            ClassLogger.Warn("F6 - Log Debug Information of the Process");
            ClassLogger.Warn("F7 - Show Mouse / Hide Mouse");
            ClassLogger.Warn("F8 - Toggle Logging Warn");
            ClassLogger.Warn("F8 + Ctrl - Toggle Logging Off");
            ClassLogger.Warn("F8 + Alt - Toggle Logging Info");
            ClassLogger.Warn("F9 - Force an Application Update");
            ClassLogger.Warn("F10 - Show Kennung & Network Info");
            ClassLogger.Warn("F11 - Minimize and Maximize the Application");
            ClassLogger.Warn("F12 - Open the root path");
            ClassLogger.Warn("F12 + Alt - Open the config path");
            ClassLogger.Warn("F12 + Ctrl - Open the executable path");
            ClassLogger.Warn("Ctrl + Alt + P - Open the proxy configuration");
            ClassLogger.Warn("Ctrl + Alt + R - Restart Application");
            ClassLogger.Warn("Ctrl + Alt + L - Generate new Kennung");
            ClassLogger.Warn("Ctrl + D - Save a Screenshot inside rootpath/app and Clipboard");
            ClassLogger.Warn("Ctrl + T - Set Topmost");
            ClassLogger.Warn("--------------------------------------");
            ClassLogger.Warn("Loggingoptions can be controlled in the Nlog.config file inside the config folder");
        }

        private void _tageswechsel_TimerElapsed(object sender)
        {
            ClassLogger.Info("Tageswechsel");
            PlaylistManager.Instance.CheckForActPlaylist();
            ForceUpdate();
        }

        public void ExitApplication()
        {
            IsExiting = true;
            try
            {
                ClassLogger.Info("Applikation soll beendet werden.");
                // Each cleanup step has its own try block, so the taskbar, screensaver and mouse
                // are restored even if an earlier step fails.
                PlaylistManager.Instance.Stop();

                MouseKeyboardActivityManager.Instance.HookEnabled = false;
                // The hook is turned off before it is disposed, so no key event reaches the
                // handlers in the middle of the shutdown.
                MouseKeyboardActivityManager.Instance.Dispose();

                StopDataManager();
                SystemCommands.KillProcess("dalvilio.Player.Controls.XpsRenderer");
                SystemCommands.KillProcess("dalvilio.Player.Controls.FlashControlHost");
                SystemCommands.KillProcess("dalvilio.Player.Restart");
                ThreadManager.OnUi(() =>
                {
                    // Connectivity is closed on the UI thread.
                    Connectivity.Instance.Close();
                });
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }

            try
            {
                ClassLogger.Info(" Taskbar wird eingeblendet");
                SystemCommands.ShowTaskbar();
                SystemCommands.ShowStartMenu();
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Taskbar konnte nicht eingeblendet werden");
            }

            try
            {
                SystemCommands.SetScreensaver(true);
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, " Fehler: Bildschirmschoner");
            }

            try
            {
                SystemCommands.ShowMouse();
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler: Maus");
            }

            try
            {
                // The WPF shutdown runs last, after every system setting has been restored.
                System.Windows.Application.Current.Shutdown();
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Shutdown");
            }
        }

        private void SetDesktop()
        {
            try
            {
                string configpath = PlayerPaths.Instance.ConfigPath;
                string picturepath = Path.Combine(configpath, "Wallpaper1920.jpg");
                // löschen, falls bild noch da
                if (Directory.Exists(configpath) && !Config<PlayerConfig>.Settings.PlayerSettings.UseSystemBackground)
                {
                    dalvilio.IOEx.Files.File.Delete(picturepath);
                }

                if (!Config<PlayerConfig>.Settings.PlayerSettings.UseSystemBackground)
                {
                    ExtractResource(picturepath, Properties.Resources.dalvilio_player_desktop);
                }

                var bgiexe = Path.Combine(configpath, "BGInfo.exe");
                var bgifile = Path.Combine(configpath, "DSB.bgi");
                var ipconfig = Path.Combine(configpath, "get-ipconfig.vbs");

                // BGInfo, its configuration and the script are written only when missing, so
                // edited copies on disk are kept.
                if (!File.Exists(bgiexe))
                {
                    using (var destexefile = new FileStream(bgiexe, FileMode.Create))
                    {
                        destexefile.Write(Properties.Resources.Bginfo, 0, Properties.Resources.Bginfo.Length);
                    }

                }

                if (!File.Exists(bgifile))
                {
                    using (var destbgifile = new FileStream(bgifile, FileMode.Create))
                    {
                        destbgifile.Write(Properties.Resources.DSB, 0, Properties.Resources.DSB.Length);
                    }
                }

                if (!File.Exists(ipconfig))
                {
                    using (var destipfile = new FileStream(ipconfig, FileMode.Create))
                    {
                        using (var sw = new StreamWriter(destipfile))
                        {
                            sw.Write(Properties.Resources.get_ipconfig);
                        }
                    }
                }
                
                var startInfo = new ProcessStartInfo
                {
                    UseShellExecute = false,
                    FileName = bgiexe,
                    Arguments = $"\"{bgifile}\" /Timer:0 /silent /NOLICPROMPT"
                };

                if (Config<PlayerConfig>.Settings.PlayerSettings.UseBgi)
                {
                    // Process.Start can return null, so the wait uses a null check.
                    using (var proc = Process.Start(startInfo))
                    {
                        proc?.WaitForExit();
                    }
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Warn(ex);
            }
        }

        private void ExtractResource(string filename, Bitmap image)
        {
            try
            {
                // FileMode.Create replaces any existing file.
                using (var destfile = new FileStream(filename, FileMode.Create))
                {
                    image.Save(destfile, System.Drawing.Imaging.ImageFormat.Jpeg);
                    destfile.Close();
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Warn(ex);
            }
        }
    }
}
