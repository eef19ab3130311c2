/*
 * Shows a scrolling news ticker in an embedded Chromium browser. The constructor copies the news
 * configuration, sizes the control and browser to the sector, hooks browser events, then builds an
 * HTML page from a template and points the browser at it. The page is written as index.html into
 * the spot folder and is rebuilt on every SetContent call. The browser address is only assigned
 * once the browser is initialized, so the initialization handler calls SetContent again. The
 * playback methods only toggle IsPaused or log, while the page scrolls itself using tick speed and
 * scroll amount values put into the template. After Dispose, a flag makes Resize and every event
 * handler return at once.
 */
using CefSharp;
using CefSharp.Event;
using CefSharp.Wpf;
using dalvilio.CefSharpHelper;
using dalvilio.Media;
using NLog;
using System;
using System.Globalization;
using System.IO;
using File = System.IO.File;
using System.Linq;
using System.Text;
using System.Windows;

namespace dalvilio.PlayerLib.Controls.News
{
    /// <summary>
    ///     Interaktionslogik für NewstickerControl.xaml
    /// </summary>
    public partial class NewstickerControl
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Folder that receives the generated page; it stays empty when the parameterless
        /// constructor is used.
        /// </summary>
        private readonly string _spotPath = string.Empty;
        private readonly NewsSettings _newsSettings;
                
        /// <summary>
        /// Combined with the spot path both in the constructor and in the initialization handler,
        /// so both write and load the same file.
        /// </summary>
        private const string NewstickerFileName = "index.html";
                        
        /// <summary>
        /// Set at the end of Dispose, including its failure path.
        /// </summary>
        private bool _disposed;

        #region ctor

        public NewstickerControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ContainerSize must be assigned before Init, which sizes the control and browser from it.
        /// If the browser is not yet initialized, SetContent here only writes the file, and the
        /// navigation happens later in CefsharpBrowserOnIsBrowserInitializedChanged.
        /// </summary>
        public NewstickerControl(dalvilio.Media.News objConfig, string spotPath, Size sectorSize) : this()
        {
            _spotPath = spotPath;
            _newsSettings = objConfig.NSettings;
            ConfigFile = objConfig;

            ContainerSize = sectorSize;
                        
            Init();
            
            string path = Path.Combine(spotPath, NewstickerFileName);
            ConfigFile.StartFileName = path; 
            SetContent(path);
            StartScroll();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Sets the base-class state flags for a muted, non-touch, single-page control, then sizes
        /// it and configures the browser.
        /// </summary>
        private void Init()
        {
            IsMuted = true;
            HasPages = false;
            IsFirstPage = true;
            IsLastPage = false;
            SelfScroll = false;
            IsTouchable = false;
            // Removes any key or mouse gesture bindings from the control.
            InputBindings.Clear();

            Width = ContainerSize.Width;
            Height = ContainerSize.Height;
            UseContainerSize = true;

            cefsharpBrowser.Width = ContainerSize.Width;
            cefsharpBrowser.Height = ContainerSize.Height;

            // WebGL is switched on or off from the global player configuration, not per spot.
            cefsharpBrowser.BrowserSettings.WebGl = Settings.Configuration.Config<Settings.Configuration.PlayerConfig>.Settings.PlayerSettings.SpotSettings.WebGL ? CefState.Enabled : CefState.Disabled;
            // Caps offscreen rendering of the browser at 60 frames per second.
            cefsharpBrowser.BrowserSettings.WindowlessFrameRate = 60;

            // Keeps a separate copy of the initial size, because Resize may later replace
            // ContainerSize.
            OriginalSize = new Size(ContainerSize.Width, ContainerSize.Height);
            BindEvents();
            CefManager.BindHandlers(cefsharpBrowser);
            CefManager.ConfigureBrowser(cefsharpBrowser);
        }

        /// <summary>
        /// If one subscription throws, the later ones are skipped and the error is only logged.
        /// </summary>
        private void BindEvents()
        {
            try
            {
                cefsharpBrowser.IsBrowserInitializedChanged += CefsharpBrowserOnIsBrowserInitializedChanged;
                cefsharpBrowser.LoadError += CefsharpBrowserOnLoadError;
                cefsharpBrowser.ConsoleMessage += CefsharpBrowserOnConsoleMessage;
                cefsharpBrowser.LoadingStateChanged += CefsharpBrowserOnLoadingStateChanged;
                cefsharpBrowser.StatusMessage += CefsharpBrowserStatusMessage;
                cefsharpBrowser.FrameLoadStart += CefsharpBrowserOnFrameLoadStart;
                cefsharpBrowser.FrameLoadEnd += CefsharpBrowserOnFrameLoadEnd;
                cefsharpBrowser.JavascriptObjectRepository.ObjectBoundInJavascript += CefsharpBrowserObjectBoundInJavascript;
            }
            catch (Exception exc)
            {
                ClassLogger.Error(exc, "BindEvents failed");
            }
        }

        private void UnbindEvents()
        {
            try
            {
                cefsharpBrowser.IsBrowserInitializedChanged -= CefsharpBrowserOnIsBrowserInitializedChanged;
                cefsharpBrowser.LoadError -= CefsharpBrowserOnLoadError;
                cefsharpBrowser.ConsoleMessage -= CefsharpBrowserOnConsoleMessage;
                cefsharpBrowser.LoadingStateChanged -= CefsharpBrowserOnLoadingStateChanged;
                cefsharpBrowser.StatusMessage -= CefsharpBrowserStatusMessage;
                cefsharpBrowser.FrameLoadStart -= CefsharpBrowserOnFrameLoadStart;
                cefsharpBrowser.FrameLoadEnd -= CefsharpBrowserOnFrameLoadEnd;
            }
            catch (Exception exc)
            {
                ClassLogger.Error(exc, "UnbindEvents failed");
            }
        }

        /// <summary>
        /// Rebuilds the ticker page from the news items that are currently valid and the scrolling
        /// settings, then writes it to filePath as UTF-8.
        /// </summary>
        private void CreateHtml(string filePath)
        {
            #region HTML

            ClassLogger.Debug("Create " + filePath);

            // The date 1900-01-01 marks an open bound on either side of a validity range.
            var defaultDate = new DateTime(1900, 1, 1);
            // Keeps only items valid now. An item with GueltigVon 1900-01-01 and GueltigBis
            // yesterday is dropped. An item with both bounds at 1900-01-01 is always kept.
            var newsTickerList = _newsSettings.News.Where(n => n.GueltigVon == defaultDate || n.GueltigVon <= DateTime.Now).Where(n => n.GueltigBis == defaultDate || n.GueltigBis >= DateTime.Now).Select(n => n.NewsText).ToList();
            // Prefers the separator in the nested Settings object and falls back to the top-level
            // one when Settings is null.
            var separator = _newsSettings.Settings?.Seperator ?? _newsSettings.Seperator;
            var scrollDirection = ConfigFile.ScrollingSettings.ScrollDirection.ToString().ToLower();
            var scrollText = string.Empty;
            if (newsTickerList.Count > 0)
            {
                // For texts "A" and "B" with separator "+", this gives A<span
                // class="seperator">+</span>B, and the next line appends one more separator span
                // after B. With no valid items, the text stays empty.
                scrollText = string.Join("<span class=\"seperator\">" + separator + "</span>", newsTickerList);
                scrollText = scrollText + "<span class=\"seperator\">" + separator + "</span>";
            }

            // Removes paragraph tags from the whole joined text, including any that occur inside
            // separators.
            scrollText = scrollText.Replace("<p>", string.Empty).Replace("</p>", string.Empty);

            // Fixes the decimal point, so a ScrollAmount of 1.5 becomes "1.5" even under a culture
            // such as German that would write "1,5".
            var numberFormat = new NumberFormatInfo
            {
                NumberDecimalSeparator = "."
            };

            var htmlTemplate = JSStrings.NewstickerTemplate();
            // Fills in each template placeholder. For example, a TickSpeed of half a second
            // becomes "500".
            var html = htmlTemplate.Replace("#NEWSTICKERTEXT#", scrollText).Replace("#SCROLL_DIRECTION#", scrollDirection).Replace("#TICKSPEED#", $"{ConfigFile.ScrollingSettings.TickSpeed.TotalMilliseconds}").Replace("#SCROLL_AMOUNT#", ConfigFile.ScrollingSettings.ScrollAmount.ToString(numberFormat));

            // Overwrites any existing file at that path.
            File.WriteAllText(filePath, html, Encoding.UTF8);
            #endregion
        }

        #endregion

        #region public methods

        /// <summary>
        /// Uses only the local file path of the URI.
        /// </summary>
        public override void SetContent(Uri uri)
        {
            SetContent(uri.LocalPath);
        }

        public override void SetContent(string filePath)
        {
            // A null or empty path does nothing, not even a rebuild of the page.
            if (string.IsNullOrEmpty(filePath)) return;

            // Deleting first means each call writes the page fresh from the current settings.
            // File.Delete does not throw when the file is missing.
            File.Delete(filePath);
            if (!File.Exists(filePath)) CreateHtml(filePath);

            // Before initialization, only the file is written.
            if (!cefsharpBrowser.IsBrowserInitialized) return;

            try
            {
                var url = new Uri(filePath, UriKind.Absolute);
                cefsharpBrowser.Address = url.ToString();
            }
            catch (Exception ex)
            {
                // On failure the error is logged and the browser keeps its previous address.
                ClassLogger.Error(ex);
            }
        }

        /// <summary>
        /// Only clears IsPaused; nothing is sent to the page.
        /// </summary>
        public override void Start()
        {
            try
            {
                IsPaused = false;
            }
            catch (Exception exc)
            {
                ClassLogger.Error(exc);
            }
        }

        /// <summary>
        /// Stop and Pause both set IsPaused only; the trace line is written only for an initialized
        /// browser.
        /// </summary>
        public override void Stop()
        {
            if (cefsharpBrowser.IsBrowserInitialized) ClassLogger.Trace($"{cefsharpBrowser.GetBrowser()?.Identifier}: Stop");

            IsPaused = true;
        }

        public override void Pause()
        {
            if (cefsharpBrowser.IsBrowserInitialized) ClassLogger.Trace($"{cefsharpBrowser.GetBrowser()?.Identifier}: Pause (IsPaused: {IsPaused})");

            IsPaused = true;
        }

        /// <summary>
        /// Forward and Backward only log, because the ticker is set up without pages.
        /// </summary>
        public override void Forward()
        {
            if (cefsharpBrowser.IsBrowserInitialized) ClassLogger.Trace($"{cefsharpBrowser.GetBrowser()?.Identifier}: Forward");
        }

        public override void Resume()
        {
            if (cefsharpBrowser.IsBrowserInitialized) ClassLogger.Trace($"{cefsharpBrowser.GetBrowser()?.Identifier}: Resume (IsPaused: {IsPaused})");

            IsPaused = false;
        }

        public override void Backward()
        {
            if (cefsharpBrowser.IsBrowserInitialized) ClassLogger.Trace($"{cefsharpBrowser.GetBrowser()?.Identifier}: Backward");
        }

        /// <summary>
        /// Ignores scale and only stores the new sector size. For example, a container of 1920×200
        /// and a sector of 1920.4×200 differ by less than one pixel in each direction, so an
        /// unforced call returns without a change.
        /// </summary>
        public override void Resize(System.Windows.Size scale, System.Windows.Size sectorSize, bool forced)
        {
            if (_disposed) return;

            // Unforced calls are handled only when the configuration allows resizing after touch.
            if (!ConfigFile.ResizeAfterTouch && !forced) return;

            try
            {
                var resized = Math.Abs(ContainerSize.Width - sectorSize.Width) >= 1;
                resized = resized || Math.Abs(ContainerSize.Height - sectorSize.Height) >= 1;

                if (!forced && !resized) return;
                ContainerSize = sectorSize;
            }
            catch (Exception ex)
            {
                ClassLogger.Warn(ex);
            }
        }

        /// <summary>
        /// A second call returns at once because of the flag.
        /// </summary>
        public override void Dispose()
        {
            if (_disposed) return;

            base.Dispose();
            try
            {
                // The browser is closed only if it was initialized, but disposed in any case.
                if (cefsharpBrowser != null && !cefsharpBrowser.IsDisposed)
                {
                    if (cefsharpBrowser.IsBrowserInitialized) cefsharpBrowser.GetBrowser()?.CloseBrowser(true);
                    cefsharpBrowser.Dispose();
                }
                // Clears the references the control holds, so the browser and content are no
                // longer reachable from it.
                PlayerApi = null;
                Content = null;
                Background = null;
                UnbindEvents();
                CefManager.UnbindHandlers(cefsharpBrowser);
                _disposed = true;
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
                // The flag is set even when cleanup fails, so later calls and events are still
                // ignored.
                _disposed = true;
                GC.Collect();
            }
        }

        #endregion

        #region cefsharp eventhandler

        /// <summary>
        /// When the main frame finishes loading, page scrollbars are hidden by setting the body
        /// overflow to hidden.
        /// </summary>
        private void CefsharpBrowserOnFrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            if (_disposed) return;
            if (cefsharpBrowser.GetBrowser() == null) return;
            ClassLogger.Trace($"{cefsharpBrowser.GetBrowser().Identifier} FrameLoadEnd {e.Url}: {e.HttpStatusCode}");
            if (e.Frame.IsMain)
            {
                e.Browser.MainFrame.ExecuteJavaScriptAsync("document.body.style.overflow = 'hidden'");
            }
        }

        private void CefsharpBrowserOnFrameLoadStart(object sender, FrameLoadStartEventArgs e)
        {
            if (_disposed) return;
            if (cefsharpBrowser.GetBrowser() == null) return;
            ClassLogger.Trace($"{cefsharpBrowser.GetBrowser()?.Identifier} FrameLoadStart {e.Url}");
        }

        private void CefsharpBrowserStatusMessage(object sender, StatusMessageEventArgs e)
        {
            if (_disposed) return;
            if (cefsharpBrowser.GetBrowser() == null) return;
            if (string.IsNullOrEmpty(e.Value)) return;
            ClassLogger.Trace($"{cefsharpBrowser.GetBrowser()?.Identifier} BrowserStatusMessage: {e.Value}");
        }

        /// <summary>
        /// Checks null and disposal of the control before calling GetBrowser, unlike most of the
        /// other handlers.
        /// </summary>
        private void CefsharpBrowserOnLoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            if (_disposed) return;
            if (cefsharpBrowser == null) return;
            if (cefsharpBrowser.IsDisposed) return;
            if (cefsharpBrowser.GetBrowser() == null) return;
            ClassLogger.Trace($"{cefsharpBrowser.GetBrowser().Identifier} LoadingStateChanged CanGoBack={e.CanGoBack}, CanGoForward={e.CanGoForward}, CanReload={e.CanReload}, IsLoading={e.IsLoading}");
        }

        private void CefsharpBrowserOnConsoleMessage(object sender, ConsoleMessageEventArgs e)
        {
            if (_disposed) return;
            if (cefsharpBrowser.GetBrowser() == null) return;
            ClassLogger.Debug($"{cefsharpBrowser.GetBrowser()?.Identifier} Cef Console: {e.Source} ({e.Line}): {e.Message}");
        }

        /// <summary>
        /// This is where the page from the constructor is actually loaded: once initialization
        /// turns true, the page is rebuilt and the browser navigates to it.
        /// </summary>
        private void CefsharpBrowserOnIsBrowserInitializedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_disposed) return;
            if (cefsharpBrowser == null) return;
            if (cefsharpBrowser.IsDisposed) return;
            if (cefsharpBrowser.GetBrowser() == null) return;
            ClassLogger.Trace($"{cefsharpBrowser.GetBrowser().Identifier} IsBrowserInitialized: {cefsharpBrowser.IsBrowserInitialized}");
            if (cefsharpBrowser.IsBrowserInitialized)
            {
                SetContent(Path.Combine(_spotPath, NewstickerFileName));
            }
        }

        private void CefsharpBrowserOnLoadError(object sender, LoadErrorEventArgs e)
        {
            if (_disposed) return;
            if (cefsharpBrowser.GetBrowser() == null) return;
            // Aborted loads and responses blocked by the server are neither logged nor replaced
            // with the crash page.
            if (e.ErrorCode == CefErrorCode.Aborted) return;
            if (e.ErrorCode == CefErrorCode.BlockedByResponse) return;

            ClassLogger.Error($"{cefsharpBrowser.GetBrowser()?.Identifier} Loading {e.FailedUrl} failed. {e.ErrorCode}: {e.ErrorText}");

            try
            {
                // Other load errors replace the failed page with a built-in crash page under the
                // dalvilio scheme.
                var url = "dalvilio://cef/crash.html";
                cefsharpBrowser.Load(url);
            }
            catch (Exception exc)
            {
                ClassLogger.Error(exc);
            }
        }

        /// <summary>
        /// Only logs the name of each JavaScript object bound in the page.
        /// </summary>
        private void CefsharpBrowserObjectBoundInJavascript(object sender, JavascriptBindingCompleteEventArgs e)
        {
            if (_disposed) return;

            if (cefsharpBrowser.GetBrowser() == null) return;
            ClassLogger.Trace($"{cefsharpBrowser.GetBrowser()?.Identifier}: Object {e.ObjectName} was bound successfully.");
        }

        #endregion
    }
}
