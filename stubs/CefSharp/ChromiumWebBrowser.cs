// Stand-in for CefSharp.Wpf.ChromiumWebBrowser (the offscreen Chromium browser control): a WPF Control
// that keeps its address and settings and raises the browser's events. No page is rendered; once Cef is
// initialised and the control is loaded, the browser counts as initialised, and a load raises
// FrameLoadStart, LoadingStateChanged and FrameLoadEnd (200 for an existing file, else LoadError).
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    public class BrowserSettings
    {
        public CefState WebGl { get; set; }
        public int WindowlessFrameRate { get; set; } = 30;
    }

    public class ChromiumWebBrowser : Control, IWebBrowser, IDisposable
    {
        private readonly JavascriptObjectRepository _repository = new JavascriptObjectRepository();
        private Browser _browser;
        private string _address;

        public ChromiumWebBrowser()
        {
            Loaded += (s, e) => CreateBrowser();
        }

        public BrowserSettings BrowserSettings { get; set; } = new BrowserSettings();
        public ILifeSpanHandler LifeSpanHandler { get; set; }
        public IJavascriptObjectRepository JavascriptObjectRepository => _repository;
        public bool IsBrowserInitialized => _browser != null;
        public bool IsDisposed { get; private set; }
        public bool CanExecuteJavascriptInMainFrame => IsBrowserInitialized && !IsDisposed;

        public event DependencyPropertyChangedEventHandler IsBrowserInitializedChanged;
        public event EventHandler<LoadErrorEventArgs> LoadError;
        public event EventHandler<ConsoleMessageEventArgs> ConsoleMessage;
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
        public event EventHandler<StatusMessageEventArgs> StatusMessage;
        public event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        public string Address
        {
            get => _address;
            set => Load(value);
        }

        public IBrowser GetBrowser() => _browser;

        public void Load(string url)
        {
            _address = url;
            if (!IsBrowserInitialized || IsDisposed || string.IsNullOrEmpty(url)) return;

            FrameLoadStart?.Invoke(this, new FrameLoadStartEventArgs(url));
            bool found = !Uri.TryCreate(url, UriKind.Absolute, out var uri) || !uri.IsFile || File.Exists(uri.LocalPath);
            if (!found)
                LoadError?.Invoke(this, new LoadErrorEventArgs(url, CefErrorCode.Failed, "File not found"));
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(false, false, false));
            FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs(_browser, _browser.MainFrame, url, found ? 200 : 404));
        }

        private void CreateBrowser()
        {
            if (IsBrowserInitialized || IsDisposed || !Cef.IsInitialized) return;
            _browser = new Browser();
            IsBrowserInitializedChanged?.Invoke(this, new DependencyPropertyChangedEventArgs());
            if (!string.IsNullOrEmpty(_address)) Load(_address);
        }

        public void Dispose()
        {
            _browser?.CloseBrowser(true);
            IsDisposed = true;
        }
    }

    public static class WebBrowserExtensions
    {
        public static IFrame GetMainFrame(this ChromiumWebBrowser browser) => browser.GetBrowser()?.MainFrame;

        /// <summary>
        /// Before the browser exists, this stub silently drops the script, unlike CefSharp, which
        /// throws when JavaScript cannot yet run in the main frame.
        /// </summary>
        public static void ExecuteScriptAsync(this ChromiumWebBrowser browser, string script)
            => browser.GetMainFrame()?.ExecuteJavaScriptAsync(script);
    }
}
