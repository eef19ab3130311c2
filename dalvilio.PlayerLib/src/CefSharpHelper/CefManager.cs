using System;
using System.IO;
using CefSharp;
using CefSharp.Wpf;
using dalvilio.Settings.Configuration;
using NLog;

namespace dalvilio.CefSharpHelper
{
    /// <summary>
    /// Starts the browser engine once per process and prepares each browser of the web and news
    /// spots.
    /// </summary>
    public static class CefManager
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        private static readonly PopupHandler Popups = new PopupHandler();

        /// <summary>
        /// Cache in CefRoot; dalvilio://cef/ serves the pages in the cef folder beside the exe
        /// (crash.html is the error page of a failed load).
        /// </summary>
        public static void InitCore(string execPath)
        {
            try
            {
                if (Cef.IsInitialized) return;
                var cefRoot = Config<PlayerConfig>.Settings.PlayerSettings.CefRoot;
                var settings = new CefSettings
                {
                    CachePath = cefRoot,
                    LogFile = Path.Combine(Config<PlayerConfig>.Settings.PlayerSettings.LogRoot, "cef.log"),
                    Locale = "de"
                };
                settings.RegisterScheme(new CefCustomScheme
                {
                    SchemeName = "dalvilio",
                    SchemeHandlerFactory = new FolderSchemeHandlerFactory(Path.Combine(execPath, "cef"), "dalvilio", "cef")
                });
                ClassLogger.Info("Init CefSharp (cache {0})", cefRoot);
                Cef.Initialize(settings);
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "CefSharp could not be initialised");
            }
        }

        public static void BindHandlers(ChromiumWebBrowser browser)
        {
            if (browser == null) return;
            browser.LifeSpanHandler = Popups;
        }

        public static void UnbindHandlers(ChromiumWebBrowser browser)
        {
            if (browser == null) return;
            browser.LifeSpanHandler = null;
        }

        public static void ConfigureBrowser(ChromiumWebBrowser browser)
        {
            if (browser == null) return;
            browser.BrowserSettings.WebGl = Config<PlayerConfig>.Settings.PlayerSettings.SpotSettings.WebGL ? CefState.Enabled : CefState.Disabled;
        }

        /// <summary>
        /// A signage screen has no second window: a popup opens in the spot's own browser.
        /// </summary>
        private class PopupHandler : ILifeSpanHandler
        {
            public bool OnBeforePopup(IWebBrowser browserControl, string targetUrl)
            {
                browserControl.Load(targetUrl);
                return true;
            }
        }
    }
}
