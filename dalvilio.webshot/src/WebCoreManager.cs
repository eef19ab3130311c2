using System;
using System.Globalization;
using Awesomium.Core;
using dalvilio.Extensions;
using dalvilio.Settings.Configuration;
using NLog;

namespace dalvilio.webshot
{
    /// <summary>Class for Awesomium Webcore</summary>
    public static class WebCoreManager
    {
        #region Properties

        /// <summary>The logger instance.</summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>Get or set the decision about whetherer the job is done and neww work are allowed.</summary>
        /// <value>TRUE if the work should state true.</value>
        public static bool Work { get; set; }

        /// <summary>Gets or sets a value indicating whether dispatchtimer is shutdown.</summary>
        /// <value>TRUE if the dispatch timer should stop.</value>
        public static bool Quit { get; set; }

        #endregion Properties


        #region Special methods

        /// <summary>Inits the core.</summary>
        public static void InitCore()
        {
            // Both flags are reset before the core starts, so the timer below pumps nothing until
            // a caller sets Work to true.
            try
            {
                Quit = false;
                Work = false;

                // The handler only relays shutdown to WebCoreShutdown subscribers; it does not
                // stop the timer or reset Work.
                WebCore.ShuttingDown += delegate(object sender, CoreShutdownEventArgs args)
                    {
                        Logger.Warn("WebCore ShutDown", args.ToString());
                        OnWebCoreShutdown();

                    };

                // init core
                var wc = new WebCoreConfig
                    {
                        LogLevel = Awesomium.Core.LogLevel.None,
                        AutoUpdatePeriod = Config<PlayerConfig>.Settings.PlayerSettings.SpotSettings.WebUpdateTime,
                        CustomCSS = Config<PlayerConfig>.Settings.PlayerSettings.SpotSettings.WebCSS,
                        ProxyServer = "none",
                        AcceptLanguageOverride = CultureInfo.CurrentCulture.Name,
                        DisableSameOriginPolicy = true,
                        EnableJavascript = true,
                    };


                Logger.Info("Neue WebCoreConfig wurde erstellt");


                // Initialization must come before CreateWebView in GetView and before the timer
                // calls WebCore.Update.
                WebCore.Initialize(wc, true);

                Logger.Info("Webcore init abgeschlossen");

                // The timer is bound to the dispatcher of the thread calling InitCore, so that
                // thread must run a dispatcher loop for the ticks to fire.
                _dp = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Normal, System.Windows.Threading.Dispatcher.CurrentDispatcher);

                // Ticks every 5 ms while Quit is false; Update runs only when Work is set and the
                // core is running.
                _dp.EndlessTimer(TimeSpan.FromMilliseconds(5), () =>
                {
                    try
                    {
                        // Stop does not end the current tick, so the Work and Update checks below
                        // still run once more.
                        if (Quit)
                            _dp.Stop();

                        if (!Work)
                            return;

                        if (WebCore.IsRunning)
                            WebCore.Update();
                    }
                    catch (Exception e)
                    {
                        // Exceptions are logged and swallowed so one failed update does not stop
                        // later ticks.
                        Logger.Warn(e);
                    }


                });
            }
            catch (Exception e)
            {
                // On failure the core may be left uninitialized and the timer not created, and
                // callers are not told.
                Logger.ErrorException("Fehler bei InitCore", e);
            }
        }

        #endregion Special methods

        #region Methods

        /// <summary>Gets the view.</summary>
        /// <param name="width">The width of webview.</param>
        /// <param name="height">The height of webview.</param>
        /// <returns>An WebView.</returns>
        public static WebView GetView(int width = 10, int height = 10)
        {
            try
            {
                // Default 10 x 10 is a small start size; callers resize once the page size is
                // known.
                var view = WebCore.CreateWebView(width, height);

                // With auto update on, the view updates itself rather than depending only on the
                // Update calls.
                if (WebCore.IsAutoUpdateEnabled)
                    view.SelfUpdate = true;

                return view;
            }
            catch (Exception e)
            {
                Logger.Error(e);
                // Returns null on failure; callers that dereference the result must check for it.
                return null;
            }
        }

        /// <summary>Releases a view: a live view is stopped, then closed.</summary>
        /// <param name="view">The view; null afterwards.</param>
        public static void ReleaseView(ref WebView view)
        {
            try
            {
                if (view == null)
                    return;
                if (view.IsLive)
                    view.Stop();
                view.Close();
                view = null;
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        #endregion Methods


        /// <summary>Event delegate for shutdown events.</summary>
        public delegate void WebCoreShutdownHandler();
        /// <summary>
        /// The timer for webcore updating
        /// </summary>
        private static System.Windows.Threading.DispatcherTimer _dp;
       /// <summary>
        /// Called when [web core shutdown].
        /// </summary>
        private static void OnWebCoreShutdown()
        {
            WebCoreShutdown?.Invoke();
        }

        /// <summary>Event occurs when core shuts down.</summary>
        public static event WebCoreShutdownHandler WebCoreShutdown;
    }
}
