/*
 * A lazily created, process-wide singleton drives a console window that shows status values held
 * in one ConsoleGuiSettings object. Log text from NlogTargetConsole.Update is appended to those
 * settings. Toggle shows or hides the window and records the state in Sichtstatus. Init starts a
 * one-second timer that updates the clock and runtime and pushes every value into the window.
 * SetValues is the single place that copies settings to controls: it moves itself onto the
 * window's dispatcher thread when needed and blanks every field unless the state is Normal.
 */
using System;
using dalvilio.Extern.Objects;
using System.Windows.Threading;

namespace dalvilio.PlayerLib.Display.Console
{
    public class ConsoleManager
    {
        /// <summary>
        /// A DispatcherTimer raises Tick on the dispatcher of the thread that creates it, here the
        /// thread that first reads Instance.
        /// </summary>
        private DispatcherTimer dptimer = new DispatcherTimer();
        /// <summary>
        /// volatile makes the unlocked null check in Instance see a fully constructed object once
        /// another thread has published it.
        /// </summary>
        private static volatile ConsoleManager _instance;
        
        /// <summary>
        /// Stays null until the first Show, then that one window is reused for every later Show and
        /// Hide.
        /// </summary>
        private ConsoleWindow _consoleWindow;
        private static readonly object SyncRoot = new Object();
        /// <summary>
        /// Shared state read by SetValues and written by the log subscription, the timer tick and
        /// Toggle.
        /// </summary>
        private ConsoleGuiSettings _settings;

        /// <summary>
        /// The constructor runs once per process, so the static Update handler is attached exactly
        /// once. Each event appends its args to Settings.Log, so the log keeps growing and
        /// SetValues always shows the whole accumulated text.
        /// </summary>
        private ConsoleManager()
        {
            _settings = new ConsoleGuiSettings();
            //-->Log an Settings können angehängt werden.
            NlogTargetConsole.Update += (s, args) => this.Settings.Log += args;
        }

        /// <summary>
        /// Any state other than Normal counts as hidden, so the first call shows the window. Show
        /// runs SetValues before Sichtstatus becomes Normal, so that refresh still blanks the
        /// fields; values appear on the next SetValues call, such as the next timer tick.
        /// </summary>
        public void Toggle()
        {
            //wenn ausgeblendet-->anzeigen
            if (Settings.Sichtstatus != Status.FrontState.Normal)
            {
                Show();
                Settings.Sichtstatus = Status.FrontState.Normal;
            }
            //sonst-->Ausblenden
            else
            {
                Hide();
                Settings.Sichtstatus = Status.FrontState.Hide;
            }
        }

        /// <summary>
        /// Double-checked locking: the outer check skips the lock once the instance exists, and the
        /// inner check stops two threads that both passed the outer check from each constructing
        /// one.
        /// </summary>
        public static ConsoleManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                            _instance = new ConsoleManager();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Returns the one settings object created in the constructor.
        /// </summary>
        public ConsoleGuiSettings Settings
        {
            get { return _settings; }
            private set { _settings = value; }
        }

        /// <summary>
        /// Konsole wird angezeigt
        /// </summary>
        public void Show()
        {
            // Window creation, showing and refreshing share one try, so a failure at any step is
            // logged at Info level and not rethrown.
            try
            {
                if (this._consoleWindow == null)
                {

                    this._consoleWindow = new ConsoleWindow();
                }

                this._consoleWindow.Show();
                SetValues();
                // Topmost is set after Show so the console stays above the player's other windows.
                this._consoleWindow.Topmost = true;
            }
            catch (Exception e)
            {
                logger.InfoException("Fehler bei Show. ", e);
            }
        }


        /// <summary>
        /// Konsole wird Ausgeblendet
        /// </summary>
        public void Hide()
        {
            try
            {
                // Only hides; the window object is kept, so the next Show reuses it.
                _consoleWindow.Hide();
            }
            catch (Exception e)
            {
                logger.InfoException("Fehler bei Hide.", e);
            }

        }

        /// <summary>
        /// AktuelleZeit is set right away so it has a value before the first tick, one second
        /// later.
        /// </summary>
        public void Init()
        {
            this.dptimer.Interval = TimeSpan.FromSeconds(1);
            this.dptimer.Tick += dptimer_Tick;
            Settings.AktuelleZeit = DateTime.Now;
            this.dptimer.Start();
        }

        private void dptimer_Tick(object sender, EventArgs e)
        {
            this.Settings.AktuelleZeit = DateTime.Now;
            // Runtime is the current time minus the player start. For example, a start at 10:00:00
            // and a tick at 10:05:30 give 00:05:30.
            this.Settings.Laufzeit = this.Settings.AktuelleZeit - this.Settings.PlayerStartTime;
            // Ticks before the first Show only update the settings; the window is filled once it
            // exists.
            if (_consoleWindow != null)
            {
                SetValues();
            }
        }

        /// <summary>
        /// Params werden gesetzt
        /// </summary>
        public void SetValues()
        {
            try
            {
                if (_consoleWindow == null) return;
                // CheckAccess is false off the window's thread. BeginInvoke queues this same
                // method there and returns at once, so the update happens after the caller
                // continues.
                if (!this._consoleWindow.CheckAccess())
                {
                    this._consoleWindow.Dispatcher.BeginInvoke(new Action(SetValues));

                    return;
                }

                // While not in the Normal state, every control is cleared, so a hidden window
                // keeps no stale values or log text.
                if (this.Settings.Sichtstatus != Status.FrontState.Normal)
                {
                    this._consoleWindow.LogTbx.Text = string.Empty;

                    this._consoleWindow.TxtFileName.Text = string.Empty;
                    this._consoleWindow.lblDateiNr.Text = string.Empty;
                    this._consoleWindow.lblDateienAnzahl.Text = string.Empty;

                    this._consoleWindow.lblspeed.Text = string.Empty;
                    this._consoleWindow.lblSpeedUnit.Text = string.Empty;
                    this._consoleWindow.lblestimatedtime.Content = string.Empty;
                    // Setting Maximum and Minimum to 0 with Value 0 leaves the progress bar empty.
                    this._consoleWindow.progressDownload.Maximum = 0;
                    this._consoleWindow.progressDownload.Minimum = 0;
                    this._consoleWindow.progressDownload.Value = 0;
                    this._consoleWindow.lblloaded.Text = string.Empty;
                    this._consoleWindow.lblcomplete.Text = string.Empty;

                    this._consoleWindow.lblportal.Text = string.Empty;
                    this._consoleWindow.lblmandant.Text = string.Empty;
                    this._consoleWindow.lblbildschirm.Text = string.Empty;
                    this._consoleWindow.lblversionsnummer.Text = string.Empty;
                    this._consoleWindow.lblkennung.Text = string.Empty;
                    this._consoleWindow.lblstart.Text = string.Empty;
                    this._consoleWindow.lbllaufzeit.Text = string.Empty;
                    this._consoleWindow.lblactzeit.Text = string.Empty;
                    this._consoleWindow.lblversion.Text = string.Empty;
                    this._consoleWindow.lblrelease.Text = string.Empty;
                    this._consoleWindow.lblautoupdate.Text = string.Empty;
                    this._consoleWindow.lblupdatetime.Text = string.Empty;
                    this._consoleWindow.lblcheckupdatecheck.Text = string.Empty;
                    this._consoleWindow.lbllcheck.Text = string.Empty;
                    this._consoleWindow.lbllchecke.Text = string.Empty;
                    this._consoleWindow.lblproxy.Text = string.Empty;
                    this._consoleWindow.lblautoreboot.Text = string.Empty;
                    this._consoleWindow.lblreboottime.Text = string.Empty;
                    this._consoleWindow.lblwebengine.Text = string.Empty;
                }
                else
                {
                    this._consoleWindow.LogTbx.Text = this.Settings.Log;

                    this._consoleWindow.TxtFileName.Text = this.Settings.AktuellFilename;
                    this._consoleWindow.lblDateiNr.Text = this.Settings.AnzahlFilesFertig.ToString();
                    this._consoleWindow.lblDateienAnzahl.Text = this.Settings.AnzahlFiles.ToString();

                    this._consoleWindow.lblspeed.Text = this.Settings.AktuelleDownloadrate.ToString();
                    this._consoleWindow.lblSpeedUnit.Text = this.Settings.GeschwindigkeitEinheit;
                    this._consoleWindow.lblestimatedtime.Content = this.Settings.DownloadzeitVerbleibendFile.ToString();
                    // The bar spans 0 to GroesseFile with the downloaded amount as Value. For
                    // example, 500 of 2000 fills a quarter of it.
                    this._consoleWindow.progressDownload.Maximum = this.Settings.GroesseFile;
                    this._consoleWindow.progressDownload.Minimum = 0;
                    this._consoleWindow.progressDownload.Value = this.Settings.AktuellHeruntergeladenFile;
                    this._consoleWindow.lblloaded.Text = this.Settings.AktuellHeruntergeladenFile.ToString();
                    this._consoleWindow.lblcomplete.Text = this.Settings.GroesseFile.ToString();

                    this._consoleWindow.lblportal.Text = this.Settings.Portalname;
                    this._consoleWindow.lblmandant.Text = this.Settings.Mandantname;
                    this._consoleWindow.lblbildschirm.Text = this.Settings.Bildschirmname;
                    this._consoleWindow.lblversionsnummer.Text = this.Settings.BildschirmVersionsnummer.ToString();
                    this._consoleWindow.lblkennung.Text = this.Settings.Bildschirmkennung.ToString();
                    this._consoleWindow.lblstart.Text = this.Settings.PlayerStartTime.ToString();
                    this._consoleWindow.lbllaufzeit.Text = this.Settings.Laufzeit.ToString();
                    this._consoleWindow.lblactzeit.Text = this.Settings.AktuelleZeit.ToString();
                    this._consoleWindow.lblversion.Text = this.Settings.Versionsnummer;
                    this._consoleWindow.lblrelease.Text = this.Settings.Releasetype;
                    this._consoleWindow.lblautoupdate.Text = this.Settings.AutoUpdate.ToString();
                    this._consoleWindow.lblupdatetime.Text = this.Settings.AutoUpdateTime.ToString();
                    this._consoleWindow.lblcheckupdatecheck.Text = this.Settings.LastCheckUpdateCheck.ToString();
                    this._consoleWindow.lbllcheck.Text = this.Settings.LastCheckUpdate.ToString();
                    this._consoleWindow.lbllchecke.Text = this.Settings.LastCheckUpdateError.ToString();
                    this._consoleWindow.lblproxy.Text = this.Settings.IsProxyEnabled.ToString();
                    this._consoleWindow.lblautoreboot.Text = this.Settings.RebootEnabled.ToString();
                    this._consoleWindow.lblreboottime.Text = this.Settings.RebootTime.ToString();
                    // The web engine label is a fixed string, not read from the settings.
                    this._consoleWindow.lblwebengine.Text = "CefSharp";

                    // Scrolls the log viewer to the end so the newest appended line is visible
                    // after the full text is replaced.
                    this._consoleWindow.LogSv.ScrollToEnd();
                }
            }
            catch (Exception e)
            {
                // Refresh errors are logged at Error level, unlike the Info level used by Show and
                // Hide.
                logger.Error(e);
            }
        }

        /// <summary>
        /// A static logger named after this class, used by the catch blocks in Show, Hide and
        /// SetValues.
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
    }
}
