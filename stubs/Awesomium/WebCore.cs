// Stand-in for the Awesomium web renderer (assembly Awesomium.Core), which is not served as a package.
// A plain stand-in with only the members dalvilio.webshot calls: it keeps views, their size and state,
// and raises their load/resize events when the core is pumped by Update(). It runs no page layout and
// no script engine: Render() gives a blank page buffer of the view's size (white, or clear when the view
// is transparent), and scripts give an undefined value.
using System;
using System.Collections.Generic;

namespace Awesomium.Core
{
    public enum LogLevel { None, Normal, Verbose }

    public class CoreShutdownEventArgs : EventArgs { }

    public class WebCoreConfig
    {
        public LogLevel LogLevel { get; set; }
        /// <summary>Milliseconds between automatic updates; this stand-in updates only on Update().</summary>
        public int AutoUpdatePeriod { get; set; }
        public string CustomCSS { get; set; }
        public string ProxyServer { get; set; }
        public string AcceptLanguageOverride { get; set; }
        public bool DisableSameOriginPolicy { get; set; }
        public bool EnableJavascript { get; set; } = true;
    }

    public static class WebCore
    {
        private static readonly object SyncRoot = new object();
        private static readonly List<WebView> Views = new List<WebView>();
        private static WebCoreConfig _config;

        public static event EventHandler<CoreShutdownEventArgs> ShuttingDown;

        public static bool IsRunning { get; private set; }
        public static bool IsShuttingDown { get; private set; }

        /// <summary>Views are updated only through Update() here.</summary>
        public static bool IsAutoUpdateEnabled => false;

        public static void Initialize(WebCoreConfig config, bool start)
        {
            if (IsRunning)
                throw new InvalidOperationException("WebCore is already initialized");
            _config = config ?? new WebCoreConfig();
            IsRunning = start;
        }

        public static WebView CreateWebView(int width, int height)
        {
            if (_config == null)
                throw new InvalidOperationException("WebCore is not initialized");
            IsRunning = true;
            var view = new WebView(width, height);
            lock (SyncRoot)
                Views.Add(view);
            return view;
        }

        /// <summary>Pumps the core: finishes pending loads and resizes and raises their events.</summary>
        public static void Update()
        {
            WebView[] views;
            lock (SyncRoot)
                views = Views.ToArray();
            foreach (var view in views)
                view.Update();
        }

        internal static void Remove(WebView view)
        {
            lock (SyncRoot)
                Views.Remove(view);
        }
    }
}
