/*
 * Hosts a CefSharp browser inside a player layout region and shows either a web address or local
 * HTML pages from a playlist item. Pages advance on a timer, and mouse, touch and stylus input
 * become CEF clicks and wheel scrolls. Setup runs in a fixed order. The constructor resolves the
 * start file. Init sizes the control, builds ContentList and the page duration, and binds events.
 * The first page loads only once the browser reports it is initialized, and each finished load
 * re-injects scaling, CSS, scrolling and the script-callable dsb2player object, which forwards
 * page calls to PlayerApi. Dispose closes the browser and detaches the handlers.
 */
using dalvilio.CefSharpHelper;
using dalvilio.Extensions;
using dalvilio.Extern.Enums;
using dalvilio.Extern.Media;
using dalvilio.Extern.Playlist.Model;
using dalvilio.Media;
using dalvilio.PlayerLib.Display;
using dalvilio.Settings.Configuration;
using CefSharp;
using CefSharp.Event;
using CefSharp.Wpf;
using NLog;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using File = System.IO.File;
using Path = System.IO.Path;
using Size = System.Windows.Size;
using Timer = System.Timers.Timer;

namespace dalvilio.PlayerLib.Controls.Web
{
    /// <summary>
    ///     Interaction logic for WebControlCefSharp.xaml.
    /// </summary>
    public sealed partial class WebControlCefSharp
    {
        #region Variables

        /// <summary>
        /// Decides whether CharsetFixer may rewrite the shown file on disk: only Html pages are
        /// edited, Url pages are left alone.
        /// </summary>
        private enum SpotType
        {
            /// <summary>
            /// A remote address taken from the config's PageUrl.
            /// </summary>
            Url,

            /// <summary>
            /// A local HTML page under the spot folder, used for both Html and SpotEditor configs.
            /// </summary>
            Html
        }

        private static readonly NLog.Logger ClassLogger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Page-rotation timer. A DispatcherTimer ticks on the UI thread, so Forward and the
        /// browser calls it makes run there, and Send is the highest dispatcher priority.
        /// </summary>
        private readonly DispatcherTimer _timer = new DispatcherTimer(DispatcherPriority.Send);

        /// <summary>
        /// Set when an Html or SpotEditor config has Priority 99. Each input press then also clicks
        /// the page's first element with class "overlay".
        /// </summary>
        private readonly bool _isNavigation;

        private dalvilio.PlayerLib.Display.Positioner _positioner;

        /// <summary>
        /// Index into ContentList of the page now shown, wrapped by Forward and Backward.
        /// </summary>
        private int _pageIndex;

        /// <summary>
        /// True for 500 ms after a press has been forwarded, so further presses in that window are
        /// dropped.
        /// </summary>
        private bool _clickCooldown;

        /// <summary>
        /// True between a press and its release. Moves are turned into scrolling only while it is
        /// set.
        /// </summary>
        private bool _isMouseDown;

        /// <summary>
        /// Last pointer position of a drag, used to compute the scroll delta of the next move, and
        /// null when no drag is active.
        /// </summary>
        private Point? _lastSavedPoint;

        /// <summary>
        /// CEF browser host, fetched lazily on the first press and reused for all later clicks and
        /// wheel events.
        /// </summary>
        private IBrowserHost _host;

        /// <summary>
        /// Fixed in the constructor. For a config that is neither Url, Html nor SpotEditor it keeps
        /// the enum default, Url.
        /// </summary>
        private readonly SpotType _spotType;

        #endregion Variables

        /// <summary>
        /// Parameterless path only builds the XAML tree. No config, events or browser handlers are
        /// set up.
        /// </summary>
        public WebControlCefSharp()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds a control for one playlist item. spotpath is the folder that relative page names
        /// are combined with, and sekSize is the initial container size.
        /// </summary>
        public WebControlCefSharp(MediaFileBase objConfig, string spotpath, HeadSwitchLayoutRegion region,
            Size sekSize = default)
            : this()
        {
            ConfigFile = objConfig;

            // The start file is rewritten here before SetConfig turns it into an absolute Uri. For
            // other config types StartFileName stays as it was.
            switch (objConfig)
            {
                case Url url:
                    _spotType = SpotType.Url;
                    ConfigFile.StartFileName = url.PageUrl;
                    break;

                case Html _:
                case SpotEditor _:
                    _spotType = SpotType.Html;
                    //SpotEditor always starts with index.html
                    objConfig.StartFileName = objConfig is SpotEditor ? "index.html" : objConfig.StartFileName;
                    // Makes the page path absolute, for example "index.html" in folder
                    // "C:\spots\a" becomes "C:\spots\a\index.html". SetConfig's Uri constructor
                    // needs this because it demands an absolute Uri.
                    ConfigFile.StartFileName = Path.Combine(spotpath, objConfig.StartFileName);
                    _isNavigation = ConfigFile.Priority == 99;
                    break;
            }

            // Runs after _spotType and StartFileName are settled, because SetConfig reads
            // StartFileName.
            Init(spotpath, region, sekSize);
        }

        private void Init(string spotpath, HeadSwitchLayoutRegion region, Size sekSize = default)
        {
            // Fallback page duration that stays in effect if SetConfig throws before it computes
            // its own value.
            DurationPerPage = TimeSpan.FromSeconds(10);

            IsMuted = false;
            HasPages = false;
            IsFirstPage = true;
            IsLastPage = false;
            SelfScroll = true;

            // Any failure in these steps is only logged. The control is still returned, possibly
            // without bound events or browser handlers.
            try
            {
                _positioner = new Positioner(this);
                _positioner.SetRegion(region);
                // Must run before BindEvents. The initialization handler reads ContentList[0],
                // which SetConfig creates.
                SetConfig(sekSize, spotpath);

                BindEvents();

                CefManager.BindHandlers(cefsharpBrowser);

                CefManager.ConfigureBrowser(cefsharpBrowser);
            }
            catch (Exception ex)
            {
                ClassLogger.Warn(ex);
            }
        }

        /// <summary>
        /// Copies size, fill mode, page list and timing from ConfigFile. An exception part way, for
        /// example from a relative path in the Uri constructor, leaves every later setting
        /// unassigned.
        /// </summary>
        private void SetConfig(Size sekSize, string spotpath)
        {
            ClassLogger.Debug("SetConfig");
            try
            {
                ContainerSize = sekSize;

                ContentStretch = ConfigFile.Fill;
                ContentStretchFullScreen = ConfigFile.FullScreenFill;

                Width = ContainerSize.Width;
                Height = ContainerSize.Height;
                cefsharpBrowser.Width = ContainerSize.Width;
                cefsharpBrowser.Height = ContainerSize.Height;
                OriginalSize = new Size(ContainerSize.Width, ContainerSize.Height);
                // With fill mode None, ResizeView ignores the size it is given and always uses
                // ContainerSize.
                UseContainerSize = ConfigFile.Fill == eFill.None;
                // The start page is always entry 0, so the browser opens on it and _pageIndex 0
                // refers to it.
                ContentList = new List<Uri> { new Uri(ConfigFile.StartFileName, UriKind.Absolute) };

                // Extra pages are resolved against spotpath. A name equal to an existing entry,
                // including the start page, is skipped by Uri equality.
                foreach (string t in ConfigFile.FileNameList)
                {
                    Uri p = new Uri(Path.Combine(spotpath, t), UriKind.Absolute);
                    if (!ContentList.Contains(p)) ContentList.Add(p);
                }

                // Only the hours, minutes and seconds parts are kept, so days and milliseconds of
                // the configured value are dropped.
                DurationPerPage = new TimeSpan(ConfigFile.DurationPerPage.Hours,
                    ConfigFile.DurationPerPage.Minutes,
                    ConfigFile.DurationPerPage.Seconds);

                int ctr = ContentList.Count;

                if (ctr == 0) ctr = 1;

                // Same truncation as above, applied to the total play time of the item.
                TimeSpan durationall = new TimeSpan(ConfigFile.Duration.Hours, ConfigFile.Duration.Minutes,
                    ConfigFile.Duration.Seconds);

                //without a duration per page the total duration is split across the pages
                if (DurationPerPage < TimeSpan.FromSeconds(1))
                {
                    // Worked example: Duration 60 s, DurationPerPage 0 and 3 pages gives 20 s per
                    // page. If Duration is also below 1 s, the result is below 1 s too.
                    DurationPerPage = TimeSpan.FromSeconds(durationall.TotalSeconds / ctr);
                }
            }
            catch (Exception e)
            {
                ClassLogger.Error(e, "SetConfig failed");
            }
        }

        /// <summary>
        /// Subscribes browser lifecycle, logging and input events plus the page timer. Each of
        /// these except ObjectBoundInJavascript is removed again in UnbindEvents.
        /// </summary>
        private void BindEvents()
        {
            ClassLogger.Debug("BindEvents");
            try
            {
                cefsharpBrowser.IsBrowserInitializedChanged += CefsharpBrowserOnIsBrowserInitializedChanged;
                cefsharpBrowser.LoadError += CefsharpBrowserOnLoadError;
                cefsharpBrowser.ConsoleMessage += CefsharpBrowserOnConsoleMessage;
                cefsharpBrowser.LoadingStateChanged += CefsharpBrowserOnLoadingStateChanged;
                cefsharpBrowser.StatusMessage += CefsharpBrowserStatusMessage;
                cefsharpBrowser.FrameLoadStart += CefsharpBrowserOnFrameLoadStart;
                cefsharpBrowser.FrameLoadEnd += CefsharpBrowserOnFrameLoadEnd;
                cefsharpBrowser.JavascriptObjectRepository.ObjectBoundInJavascript +=
                    CefsharpBrowserObjectBoundInJavascript;

                // Stylus, touch and mouse each feed the same shared Down, Leave and Move helpers.
                // The helpers convert positions relative to this control.
                cefsharpBrowser.StylusDown += browser_StylusDown;
                cefsharpBrowser.TouchDown += browser_TouchDown;
                // Preview (tunneling) mouse events are used, so these handlers run before bubbling
                // mouse handlers on the browser element.
                cefsharpBrowser.PreviewMouseDown += browser_MouseDown;
                cefsharpBrowser.StylusLeave += browser_StylusLeave;
                cefsharpBrowser.TouchLeave += browser_TouchLeave;
                // Releasing the mouse button is handled as a leave, which sends the CEF mouse-up
                // and ends the drag.
                cefsharpBrowser.PreviewMouseUp += browser_MouseLeave;
                cefsharpBrowser.StylusMove += browser_StylusMove;
                cefsharpBrowser.TouchMove += browser_TouchMove;
                cefsharpBrowser.PreviewMouseMove += browser_MouseMove;

                _timer.Tick += TimerOnTick;
                // Disposes the control when the dispatcher shuts down, if Dispose has not already
                // run.
                Dispatcher.ShutdownStarted += DispatcherOnShutdownStarted;
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "BindEvents failed");
            }
        }

        /// <summary>
        /// Mirror of BindEvents, called from Dispose after the browser itself has been disposed.
        /// Failures are logged and not rethrown.
        /// </summary>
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

                cefsharpBrowser.StylusDown -= browser_StylusDown;
                cefsharpBrowser.TouchDown -= browser_TouchDown;
                cefsharpBrowser.PreviewMouseDown -= browser_MouseDown;
                cefsharpBrowser.StylusLeave -= browser_StylusLeave;
                cefsharpBrowser.TouchLeave -= browser_TouchLeave;
                cefsharpBrowser.PreviewMouseUp -= browser_MouseLeave;
                cefsharpBrowser.StylusMove -= browser_StylusMove;
                cefsharpBrowser.TouchMove -= browser_TouchMove;
                cefsharpBrowser.PreviewMouseMove -= browser_MouseMove;

                _timer.Tick -= TimerOnTick;
                Dispatcher.ShutdownStarted -= DispatcherOnShutdownStarted;
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "UnbindEvents failed");
            }
        }

        /// <summary>
        /// Turns a press into a full left click at the given control-relative point, truncated to
        /// whole pixels. It also starts drag tracking for browser_InputMove.
        /// </summary>
        private void browser_InputDown(Point position)
        {
            try
            {
                // While the cooldown runs, the press is dropped completely. It then neither starts
                // a drag nor sends a click.
                if (_clickCooldown) return;

                _isMouseDown = true;
                _lastSavedPoint = position;

                _host = _host ?? cefsharpBrowser.GetBrowser().GetHost();

                // Page scripts are only attempted when the main frame can run JavaScript. The CEF
                // click below is sent either way.
                if (cefsharpBrowser.CanExecuteJavascriptInMainFrame)
                {
                    if (_isNavigation)
                        cefsharpBrowser.ExecuteScriptAsync("document.getElementsByClassName(\"overlay\")[0].click();");
                    // Calls a page-side touch hook on the scroller object injected by
                    // ConfigScrolling.
                    cefsharpBrowser.ExecuteScriptAsync("dsbscrolling.touch();");
                }

                var ev = new MouseEvent((int)position.X, (int)position.Y, CefEventFlags.LeftMouseButton);

                // A mouse-down followed at once by a mouse-up (the third argument), each with
                // click count 1, makes one complete click.
                _host.SendMouseClickEvent(ev, MouseButtonType.Left, false, 1);
                _host.SendMouseClickEvent(ev, MouseButtonType.Left, true, 1);

                // The cooldown starts only after a successful click. If an exception is thrown
                // earlier, no cooldown is set.
                SetClickCooldown();
            }
            catch (Exception ex)
            {
                ClassLogger.Warn(ex);
            }
        }

        /// <summary>
        /// Sets _clickCooldown and clears it 500 ms later. System.Timers.Timer raises Elapsed on a
        /// thread-pool thread, so the flag is reset off the UI thread.
        /// </summary>
        private void SetClickCooldown()
        {
            _clickCooldown = true;
            Timer timer = new Timer(500);
            timer.Elapsed += (sender, args) =>
            {
                timer.Stop();
                _clickCooldown = false;
            };
            // With AutoReset false the timer fires once. Each press creates its own timer.
            timer.AutoReset = false;
            timer.Enabled = true;
        }

        /// <summary>
        /// Ends a press or drag by sending a single mouse-up. It returns silently when no press
        /// ever created _host or when this control or the host is disposed.
        /// </summary>
        private void browser_InputLeave(Point position)
        {
            if (_host == null) return;
            if (Disposed) return;
            if (_host.IsDisposed) return;
            _isMouseDown = false;
            _lastSavedPoint = null;

            var ev = new MouseEvent((int)position.X, (int)position.Y, CefEventFlags.LeftMouseButton);
            _host.SendMouseClickEvent(ev, MouseButtonType.Left, true, 1);
        }

        /// <summary>
        /// Emulates drag scrolling: while pressed, each move sends a vertical wheel event whose
        /// delta is the change in Y since the last move. Horizontal motion is ignored.
        /// </summary>
        private void browser_InputMove(Point position)
        {
            try
            {
                if (_host != null && _isMouseDown)
                {
                    // Restarts tracking from the current point when the saved point is missing, so
                    // the delta for that move is 0.
                    if (!_lastSavedPoint.HasValue) _lastSavedPoint = position;
                    // Example: last Y 200, current Y 180 gives a delta of -20 and a zero
                    // horizontal delta.
                    _host.SendMouseWheelEvent((int)position.X, (int)position.Y, 0,
                        (int)position.Y - (int)_lastSavedPoint.Value.Y, CefEventFlags.MiddleMouseButton);
                    _lastSavedPoint = position;
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Warn(ex);
            }
        }

        /// <summary>
        /// Touch position is taken relative to this control, which is the same frame used by the
        /// mouse and stylus handlers.
        /// </summary>
        private void browser_TouchMove(object sender, TouchEventArgs e)
        {
            var t = e.GetTouchPoint(this);
            browser_InputMove(t.Position);
        }

        private void browser_MouseMove(object sender, MouseEventArgs e)
        {
            var msp = e.GetPosition(this);
            browser_InputMove(msp);
        }

        private void browser_StylusMove(object sender, StylusEventArgs e)
        {
            var sp = e.GetPosition(this);
            browser_InputMove(sp);
        }

        private void browser_StylusDown(object sender, StylusEventArgs e)
        {
            ClassLogger.Debug("browser_StylusDown");
            var sp = e.GetPosition(this);
            browser_InputDown(sp);
        }

        private void browser_MouseDown(object sender, MouseEventArgs e)
        {
            ClassLogger.Debug("browser_MouseDown");
            var msp = e.GetPosition(this);
            browser_InputDown(msp);
        }

        private void browser_TouchDown(object sender, TouchEventArgs e)
        {
            ClassLogger.Debug("browser_TouchDown");
            var tp = e.GetTouchPoint(this);
            browser_InputDown(tp.Position);
        }

        private void browser_TouchLeave(object sender, TouchEventArgs e)
        {
            var tp = e.GetTouchPoint(this);
            browser_InputLeave(tp.Position);
        }

        private void browser_StylusLeave(object sender, StylusEventArgs e)
        {
            var sp = e.GetPosition(this);
            browser_InputLeave(sp);
        }

        private void browser_MouseLeave(object sender, MouseEventArgs e)
        {
            var msp = e.GetPosition(this);
            browser_InputLeave(msp);
        }

        /// <summary>
        /// Frame load start, end, status, console and binding events below are only logged, and
        /// they are skipped once disposed or before a CEF browser exists.
        /// </summary>
        private void CefsharpBrowserOnFrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            if (Disposed) return;
            if (cefsharpBrowser.GetBrowser() == null) return;
            ClassLogger.Trace($"{cefsharpBrowser.GetBrowser().Identifier} FrameLoadEnd {e.Url}: {e.HttpStatusCode}");
        }

        private void CefsharpBrowserOnFrameLoadStart(object sender, FrameLoadStartEventArgs e)
        {
            if (Disposed) return;
            if (cefsharpBrowser.GetBrowser() == null) return;
            ClassLogger.Trace($"{cefsharpBrowser.GetBrowser()?.Identifier} FrameLoadStart {e.Url}");
        }

        private void CefsharpBrowserStatusMessage(object sender, StatusMessageEventArgs e)
        {
            if (Disposed) return;
            if (cefsharpBrowser.GetBrowser() == null) return;
            if (string.IsNullOrEmpty(e.Value)) return;
            ClassLogger.Trace($"{cefsharpBrowser.GetBrowser()?.Identifier} BrowserStatusMessage: {e.Value}");
        }

        /// <summary>
        /// Injection is triggered each time a load finishes with reload possible, so every page
        /// change re-applies scripts, CSS and scaling.
        /// </summary>
        private void CefsharpBrowserOnLoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            if (Disposed) return;
            if (cefsharpBrowser == null) return;
            if (cefsharpBrowser.IsDisposed) return;
            if (cefsharpBrowser.GetBrowser() == null) return;
            ClassLogger.Trace(
                $"{cefsharpBrowser.GetBrowser().Identifier} LoadingStateChanged CanGoBack={e.CanGoBack}, CanGoForward={e.CanGoForward}, CanReload={e.CanReload}, IsLoading={e.IsLoading}");
            if (!e.IsLoading && e.CanReload)
            {
                InjectJs();
            }
        }

        private void CefsharpBrowserOnConsoleMessage(object sender, ConsoleMessageEventArgs e)
        {
            if (Disposed) return;
            if (cefsharpBrowser.GetBrowser() == null) return;
            ClassLogger.Debug($"{cefsharpBrowser.GetBrowser()?.Identifier} Cef Console: {e.Source} ({e.Line}): {e.Message}");
        }

        /// <summary>
        /// The first page is loaded here rather than in the constructor, because SetContent does
        /// nothing until the browser is initialized.
        /// </summary>
        private void CefsharpBrowserOnIsBrowserInitializedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Disposed) return;
            if (cefsharpBrowser == null) return;
            if (cefsharpBrowser.IsDisposed) return;
            if (cefsharpBrowser.GetBrowser() == null) return;
            ClassLogger.Trace(
                $"{cefsharpBrowser.GetBrowser().Identifier} IsBrowserInitialized: {cefsharpBrowser.IsBrowserInitialized}");
            if (cefsharpBrowser.IsBrowserInitialized)
            {
                SetContent(ContentList[0]);
            }
        }

        /// <summary>
        /// Failed loads are logged and replaced by the crash page at a custom scheme. A load error
        /// from that page would lead here again.
        /// </summary>
        private void CefsharpBrowserOnLoadError(object sender, LoadErrorEventArgs e)
        {
            if (Disposed) return;
            if (cefsharpBrowser.GetBrowser() == null) return;
            // Aborted and BlockedByResponse codes return before logging and leave the current page
            // as it is.
            if (e.ErrorCode == CefErrorCode.Aborted) return;
            if (e.ErrorCode == CefErrorCode.BlockedByResponse) return;
            ClassLogger.Error($"{cefsharpBrowser.GetBrowser()?.Identifier} Loading {e.FailedUrl} failed. {e.ErrorCode}: {e.ErrorText}");
            try
            {
                cefsharpBrowser.Load("dalvilio://cef/crash.html");
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
            }
        }

        private void CefsharpBrowserObjectBoundInJavascript(object sender, JavascriptBindingCompleteEventArgs e)
        {
            if (Disposed) return;
            if (cefsharpBrowser.GetBrowser() == null) return;
            ClassLogger.Trace($"{cefsharpBrowser.GetBrowser()?.Identifier}: Object {e.ObjectName} was bound successfully.");
        }

        #region baseControlFunctions

        /// <summary>
        /// Begins playback. The page timer runs only when there is more than one page, and
        /// IsFirstPage and IsLastPage are refreshed.
        /// </summary>
        public override void Start()
        {
            try
            {
                // ParentElement is checked with IsAlive before Target is read. A
                // non-FrameworkElement target is stored as null.
                if (ParentElement.IsAlive)
                    _positioner.Settings.Container = ParentElement.Target as FrameworkElement;

                // The interval is taken from DurationPerPage on each start, so changes made by
                // SetConfig apply here.
                _timer.Interval = DurationPerPage;
                if (ContentList.Count > 1)
                    _timer?.Start();
                IsPaused = false;
                SetLastFirst();
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }

        /// <summary>
        /// Stop and Pause both stop the timer and set IsPaused. Neither one resets _pageIndex or
        /// unloads the page.
        /// </summary>
        public override void Stop()
        {
            if (cefsharpBrowser.IsBrowserInitialized)
                ClassLogger.Trace($"{cefsharpBrowser.GetBrowser()?.Identifier}: Stop");
            _timer?.Stop();
            IsPaused = true;
        }

        public override void Pause()
        {
            if (cefsharpBrowser.IsBrowserInitialized)
                ClassLogger.Trace($"{cefsharpBrowser.GetBrowser()?.Identifier}: Pause (IsPaused: {IsPaused})");
            IsPaused = true;
            _timer?.Stop();
        }

        /// <summary>
        /// Shows the next page, wrapping from the last page to the first. Example with 3 pages:
        /// index 2 becomes 3, which is reset to 0.
        /// </summary>
        public override void Forward()
        {
            if (cefsharpBrowser.IsBrowserInitialized)
                ClassLogger.Trace($"{cefsharpBrowser.GetBrowser()?.Identifier}: Forward");
            if (ContentList?.Count > 1)
            {
                _pageIndex++;
                if (_pageIndex >= ContentList?.Count) _pageIndex = 0;
                SetContent(ContentList?[_pageIndex]);
            }

            // Page flags are refreshed and the timer is restarted even when there is only one
            // page. Restarting gives the page now shown a full DurationPerPage.
            SetLastFirst();
            _timer?.Stop();
            _timer?.Start();
        }

        /// <summary>
        /// Restarts the timer from a full interval; it does not continue the old countdown.
        /// IsPaused is cleared even with a single page.
        /// </summary>
        public override void Resume()
        {
            if (cefsharpBrowser.IsBrowserInitialized)
                ClassLogger.Trace(
                    $"{cefsharpBrowser.GetBrowser()?.Identifier}: Resume (IsPaused: {IsPaused}, ContentList.Count: {ContentList.Count})");
            if (ContentList.Count > 1) _timer?.Start();
            IsPaused = false;
        }

        /// <summary>
        /// Shows the previous page, wrapping from the first to the last. Example with 3 pages:
        /// index 0 becomes -1 and is set to 2.
        /// </summary>
        public override void Backward()
        {
            if (cefsharpBrowser.IsBrowserInitialized)
                ClassLogger.Trace($"{cefsharpBrowser.GetBrowser()?.Identifier}: Backward");
            if (ContentList != null && ContentList.Count > 1)
            {
                _pageIndex--;

                if (_pageIndex < 0) _pageIndex = ContentList.Count - 1;

                SetContent(ContentList[_pageIndex]);
            }

            SetLastFirst();
            _timer?.Stop();
            _timer?.Start();
        }

        /// <summary>
        /// Navigates the browser to a page. It does nothing once disposed, before the browser is
        /// initialized, or for null.
        /// </summary>
        public override void SetContent(Uri pUri)
        {
            if (Disposed) return;
            if (!cefsharpBrowser.IsBrowserInitialized) return;
            if (pUri == null) return;

            try
            {
                // Resets the timer interval without restarting the timer.
                _timer.Interval = DurationPerPage;
                // Runs before navigation, so a local HTML file already has its charset meta when
                // the browser reads it.
                CharsetFixer(pUri.LocalPath);
                // Setting Address starts navigation. When the load finishes,
                // CefsharpBrowserOnLoadingStateChanged injects the scripts.
                cefsharpBrowser.Address = pUri.ToString();
                if (ContentList == null) ContentList = new List<Uri>();
                // HasPages is only ever set to true here and is never reset.
                if (ContentList.Count > 1) HasPages = true;
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }

        /// <summary>
        /// The Uri constructor without a kind throws for a string that is neither an absolute URI
        /// nor a rooted path, and the exception is not caught here.
        /// </summary>
        public override void SetContent(string pPath)
        {
            SetContent(new Uri(pPath));
        }

        /// <summary>
        /// Applies a new sector size. It only acts when the config allows resizing after touch or
        /// the call is forced, and, unless forced, only when width or height changes by at least 1
        /// pixel.
        /// </summary>
        public override void Resize(Size scale, Size sektorsize, bool forced)
        {
            if (Disposed) return;
            if (!ConfigFile.ResizeAfterTouch && !forced) return;
            try
            {
                bool sizeIsChanged = Math.Abs(ContainerSize.Width - sektorsize.Width) >= 1;
                sizeIsChanged = sizeIsChanged || (Math.Abs(ContainerSize.Height - sektorsize.Height) >= 1);

                if (!forced && !sizeIsChanged)
                    return;

                // ContainerSize is updated first because ResizeView reads it when fill mode is
                // None.
                ContainerSize = sektorsize;

                ResizeView(sektorsize.Width, sektorsize.Height);
            }
            catch (Exception e)
            {
                ClassLogger.Warn(e);
            }
        }

        /// <summary>
        /// A second call returns at once. Failures are logged and Disposed is still set.
        /// </summary>
        public override void Dispose()
        {
            if (Disposed) return;
            base.Dispose();
            try
            {
                if (cefsharpBrowser != null && !cefsharpBrowser.IsDisposed)
                {
                    // The browser is force-closed before it is disposed, and only when it finished
                    // initializing.
                    if (cefsharpBrowser.IsBrowserInitialized) cefsharpBrowser.GetBrowser()?.CloseBrowser(true);
                    cefsharpBrowser.Dispose();
                }

                _positioner?.Dispose();
                _timer?.Stop();
                PlayerApi = null;
                Content = null;
                Background = null;
                // Handlers are detached after the browser is disposed. If any earlier step throws,
                // UnbindEvents and UnbindHandlers are skipped and the catch below runs instead.
                UnbindEvents();
                CefManager.UnbindHandlers(cefsharpBrowser);
                Disposed = true;
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex);
                Disposed = true;

                // A forced full garbage collection runs only on the failure path.
                GC.Collect();
            }
        }

        public bool Disposed { get; set; }

        private void DispatcherOnShutdownStarted(object sender, EventArgs e)
        {
            if (Disposed) return;
            Dispose();
        }

        #endregion

        #region HelpFunctions

        /// <summary>
        /// Each tick advances one page. Forward restarts the timer, so ticks stay one full interval
        /// apart.
        /// </summary>
        private void TimerOnTick(object sender, EventArgs e)
        {
            if (Disposed) return;
            Forward();
        }

        /// <summary>
        /// Absolute page Uris in play order. Entry 0 is the start page.
        /// </summary>
        public List<Uri> ContentList { get; set; }

        private TimeSpan DurationPerPage { get; set; }

        /// <summary>
        /// For a local HTML page without a charset declaration, inserts a UTF-8 meta tag and writes
        /// the file back to disk. Files that already declare one, and Url spots, are left alone.
        /// </summary>
        private void CharsetFixer(string path)
        {
            try
            {
                if (_spotType == SpotType.Url)
                    return;

                string text = File.ReadAllText(path);

                // Matching is literal and case-sensitive, so a file declaring its charset in
                // another spelling is still edited.
                if (text.Contains("<meta charset="))
                    return;
                if (text.Contains("http-equiv=\"Content-Type\""))
                    return;

                // A file with no literal "<html>" tag, for example one using "<html lang=...>", is
                // not changed.
                if (!text.Contains("<head>"))
                {
                    if (!text.Contains("<html>"))
                        return;
                    // Example: "<html><body>" becomes "<html><head></head><body>", and the meta is
                    // then added inside the new head.
                    text = text.Insert(text.IndexOf("<html>", StringComparison.Ordinal) + "<html>".Length, "<head></head>");
                }

                text = text.Insert(text.IndexOf("<head>", StringComparison.Ordinal) + "<head>".Length,
                    "<meta charset=\"utf-8\">");

                // The change is permanent on disk, so later plays find the meta and return early.
                File.WriteAllText(path, text);
            }
            catch (Exception ex)
            {
                ClassLogger.Warn(ex);
            }
        }

        /// <summary>
        /// Example: with 1 page, index 0 is both first and last. With 3 pages, index 1 is neither.
        /// </summary>
        private void SetLastFirst()
        {
            if (_pageIndex == 0) IsFirstPage = true;
            else IsFirstPage = false;

            if (_pageIndex == ContentList.Count - 1) IsLastPage = true;
            else IsLastPage = false;
        }

        /// <summary>
        ///     Scale CEF content
        /// </summary>
        /// <param name="width">Size target width</param>
        /// <param name="height">Size target height</param>
        /// <param name="forced">force the resize action</param>
        private void ResizeView(double width, double height, bool forced = false)
        {
            try
            {
                // With fill mode None, the requested size is replaced by the container size.
                if (UseContainerSize)
                {
                    width = ContainerSize.Width;
                    height = ContainerSize.Height;
                }

                // Skips work when both dimensions are within 1 pixel of the current size. No
                // caller here passes forced.
                if (!forced && Math.Abs(width - Width) < 1 && Math.Abs(height - Height) < 1) return;

                Width = width;
                Height = height;
                OriginalSize = new Size(width, height);
                cefsharpBrowser.Width = width;
                cefsharpBrowser.Height = height;
            }
            catch (Exception e)
            {
                ClassLogger.Error(e, "ResizeView failed");
            }
        }

        /// <summary>
        /// Runs after each finished load. It binds the dsb2player object once, then executes its
        /// scripts on the main frame in order, with BindDotNet last. An invalid frame throws into
        /// the catch, so nothing is injected.
        /// </summary>
        private void InjectJs()
        {
            try
            {
                IFrame frame = cefsharpBrowser.GetMainFrame();
                if (frame == null || !frame.IsValid)
                    throw new Exception("Frame validation failed!");

                // The third argument registers the object as asynchronous in CefSharp, so page
                // calls to it return promises. The IsBound check stops a second registration on
                // reloads.
                if (!cefsharpBrowser.JavascriptObjectRepository.IsBound("dsb2player"))
                    cefsharpBrowser.JavascriptObjectRepository.Register("dsb2player", new JsEventHandler(this), true, null);

                // The player-wide WebCSS setting is placed into the InjectCss template with
                // string.Format.
                string cssScript = string.Format(JSStrings.InjectCss(), PlayerConfig.Settings.PlayerSettings.SpotSettings.WebCSS);

                frame.ExecuteJavaScriptAsync(JSStrings.ScaleSite());
                frame.ExecuteJavaScriptAsync(cssScript);

                if (ConfigFile.TransparentBackground)
                    frame.ExecuteJavaScriptAsync(JSStrings.TransparentPage());

                // Scrolling setup is run through ThreadManager.OnUi rather than inline.
                ThreadManager.OnUi(ConfigScrolling);

                // Each fill mode selects one page-side scaling call. Values not listed fall back
                // to the same call as Fill.
                switch (ConfigFile.Fill)
                {
                    case eFill.Uniform:
                        frame.ExecuteJavaScriptAsync("dsbscaling.SectorWidth()");
                        break;

                    case eFill.UniformToFill:
                        frame.ExecuteJavaScriptAsync("dsbscaling.SectorHeight()");
                        break;

                    case eFill.Fill:
                        frame.ExecuteJavaScriptAsync("dsbscaling.SectorProportions()");
                        break;

                    case eFill.Proportional:
                        frame.ExecuteJavaScriptAsync("dsbscaling.UniformToFill()");
                        break;

                    case eFill.Stretch:
                        frame.ExecuteJavaScriptAsync("dsbscaling.Sector()");
                        break;

                    case eFill.None:
                        frame.ExecuteJavaScriptAsync("dsbscaling.None()");
                        break;

                    default:
                        frame.ExecuteJavaScriptAsync("dsbscaling.SectorProportions()");
                        break;
                }

                // Runs after the scaling call, at the end of the injection sequence.
                frame.ExecuteJavaScriptAsync(JSStrings.BindDotNet());
            }
            catch (Exception e)
            {
                ClassLogger.Error(e, "InjectJs failed");
            }
        }

        /// <summary>
        /// Starts page-side auto scrolling unless the direction is Auto or SelfScroll is off. The
        /// scroller script is loaded first, then started with computed arguments.
        /// </summary>
        public void ConfigScrolling()
        {
            try
            {
                if (ConfigFile.ScrollingSettings.ScrollDirection == Direction.Auto || !SelfScroll) return;

                IFrame frame = cefsharpBrowser.GetMainFrame();

                frame.ExecuteJavaScriptAsync(JSStrings.Scroller());

                bool click = true;
                long stopTime = 0;

                // Without ScrollStop.Yes, stopTime stays 0.
                if (ConfigFile.ScrollingSettings.ScrollStop == ScrollStop.Yes)
                    stopTime = ConfigFile.ScrollingSettings.StopTime.TotalMilliseconds;
                // Endless scrolling passes click as false; every other type passes true.
                if (ConfigFile.ScrollingSettings.ScrollType == ScrollType.Endless)
                    click = false;

                // Example: ScrollAmount 1 and TickSpeed 20 ms give (3 - 1) * 20 = 40.
                // TickSpeed.Milliseconds is only the millisecond part, 0 to 999.
                double amount = (3 - ConfigFile.ScrollingSettings.ScrollAmount) *
                                ConfigFile.ScrollingSettings.TickSpeed.Milliseconds;
                // The decimal separator is forced to "." so the number is a valid JavaScript
                // literal in any culture, for example 12.5 rather than 12,5.
                string script = string.Format(
                    "dsbscrolling.Start({0}, {1}, {2}, {3}, {4})",
                    amount.ToString(new NumberFormatInfo { NumberDecimalSeparator = "." }),
                    click.ToInt(),
                    stopTime,
                    PlayerConfig.Settings.PlayerSettings.SpotSettings.WebScrollingEnd,
                    FlybackTime.TotalMilliseconds);

                // The start call is skipped when the frame is invalid, although the scroller
                // script above was already sent to it.
                if (frame.IsValid)
                    cefsharpBrowser.ExecuteScriptAsync(script);
            }
            catch (Exception e)
            {
                ClassLogger.Error(e, "ConfigScrolling failed");
            }
        }

        #endregion

        /// <summary>
        /// Bound to page script as "dsb2player". Its lowercase method names are the names pages
        /// call. Each method logs, then passes its arguments unchanged to PlayerApi; results are
        /// not observed. After Dispose sets PlayerApi to null, these calls throw.
        /// </summary>
        public class JsEventHandler
        {
            private readonly WebControlCefSharp _control;

            public JsEventHandler(WebControlCefSharp control)
            {
                _control = control;
            }

            /// <summary>
            /// Returns true unconditionally.
            /// </summary>
            public bool Test() => true;

            /// <summary>
            /// Each of these forwards two strings as given; the spot and sector strings are not
            /// checked here.
            /// </summary>
            public void changespotbyspotideandsektorid(string spot, string sektor)
            {
                ClassLogger.Trace("JsEventHandler.ChangeSpotBySpotIdeAndSektorId(" + spot + ", " + sektor + ")");
                _control.PlayerApi.ChangeSpotbySpotidAndSektoridAsync(spot, sektor);
            }

            public void changespotbyspotidandsektorname(string spot, string sektor)
            {
                ClassLogger.Trace("JsEventHandler.ChangeSpotbyIdAndSektorname(" + spot + ", " + sektor + ")");
                _control.PlayerApi.ChangeSpotbySpotidAndSektornameAsync(spot, sektor);
            }


            public void changespotbyxapidandsektorid(string spot, string sektor)
            {
                ClassLogger.Trace("JsEventHandler.ChangeSpotByXapIdAndSektorId(" + spot + ", " + sektor + ")");
                _control.PlayerApi.ChangeSpotbyXapIdAndSektoridAsync(spot, sektor);
            }

            public void changespotbyxapidandsektorname(string spot, string sektor)
            {
                ClassLogger.Trace("JsEventHandler.ChangeSpotByXapIdAndSektorname(" + spot + ", " + sektor + ")");
                _control.PlayerApi.ChangeSpotbyXapIdAndSektornameAsync(spot, sektor);
            }

            public void sektornextbyid(string sektor)
            {
                ClassLogger.Trace("JsEventHandler.SektorNextById(" + sektor + ")");
                _control.PlayerApi.SektorNextByIdAsync(sektor);
            }

            public void sektornextbyname(string sektor)
            {
                ClassLogger.Trace("JsEventHandler.SektorNextByName(" + sektor + ")");
                _control.PlayerApi.SektorNextByNameAsync(sektor);
            }

            public void sektorshowbyid(string sektor)
            {
                ClassLogger.Trace("JsEventHandler.SektorShwoById(" + sektor + ")");
                _control.PlayerApi.SektorShowByIdAsync(sektor);
            }

            public void sektorshowbyname(string sektor)
            {
                ClassLogger.Trace("JsEventHandler.SektorShowByName(" + sektor + ")");
                _control.PlayerApi.SektorShowByNameAsync(sektor);
            }

            public void sektorhidebyid(string sektor)
            {
                ClassLogger.Trace("JsEventHandler.SektorHideById(" + sektor + ")");
                _control.PlayerApi.SektorHideByIdAsync(sektor);
            }

            public void sektorhidebyname(string sektor)
            {
                ClassLogger.Trace("JsEventHandler.SektorHideByName(" + sektor + ")");
                _control.PlayerApi.SektorHideByNameAsync(sektor);
            }

            public void sektorlastbyid(string sektor)
            {
                ClassLogger.Trace("JsEventHandler.SektorLastById(" + sektor + ")");
                _control.PlayerApi.SektorLastByIdAsync(sektor);
            }

            public void sektorlastbyname(string sektor)
            {
                ClassLogger.Trace("JsEventHandler.SektorLastByName(" + sektor + ")");
                _control.PlayerApi.SektorLastByNameAsync(sektor);
            }

            public void sektorpausebyid(string sektor)
            {
                ClassLogger.Trace("JsEventHandler.SektorPauseById(" + sektor + ")");
                _control.PlayerApi.SektorPauseByIdAsync(sektor);
            }

            public void sektorpausebyname(string sektor)
            {
                ClassLogger.Trace("JsEventHandler.SektorPauseByName(" + sektor + ")");
                _control.PlayerApi.SektorPauseByNameAsync(sektor);
            }

            public void sektorplaybyid(string sektor)
            {
                ClassLogger.Trace("JsEventHandler.SektorPlayById(" + sektor + ")");
                _control.PlayerApi.SektorPlayByIdAsync(sektor);
            }

            public void sektorplaybyname(string sektor)
            {
                ClassLogger.Trace("JsEventHandler.SektorPlayByName(" + sektor + ")");
                _control.PlayerApi.SektorPlayByNameAsync(sektor);
            }

            /// <summary>
            /// The modifier flags and key name come straight from page script.
            /// </summary>
            public void playerusekey(bool altdown, bool ctrldown, string key)
            {
                ClassLogger.Trace($"JsEventHandler.PlayerUseKey({altdown}, {ctrldown}, {key})");
                _control.PlayerApi.PlayerUseKeyAsync(altdown, ctrldown, key);
            }

            public void loadplaylist(string name)
            {
                ClassLogger.Trace("JsEventHandler.LoadPlaylist(" + name + ")");
                _control.PlayerApi.LoadPlayListAsync(name);
            }

            /// <summary>
            /// seconds is passed through as an int with no range check.
            /// </summary>
            public void loadplaylistflyback(string playlistname, int seconds)
            {
                ClassLogger.Trace($"JsEventHandler.LoadPlaylistFlyback({playlistname}, {seconds})");
                _control.PlayerApi.LoadPlayListFlybackAsync(playlistname, seconds);
            }

            public void loadplaylistflybackname(string playlistname, int seconds, string backplaylistname)
            {
                ClassLogger.Trace(
                    $"JsEventHandler.LoadPlaylistFlybackName({playlistname}, {seconds}, {backplaylistname})");
                _control.PlayerApi.LoadPlayListFlybackNameAsync(playlistname, seconds, backplaylistname);
            }

            /// <summary>
            /// Takes no arguments and forwards the call to UnloadPlaylistAsync.
            /// </summary>
            public void unloadplaylist()
            {
                ClassLogger.Trace("JsEventHandler.UnloadPlaylist()");
                _control.PlayerApi.UnloadPlaylistAsync();
            }

            public void loadsequenzinsektorbyname(string sektor, string sequenz)
            {
                ClassLogger.Trace("JsEventHandler.LoadSequenzInSektorByName(" + sektor + ", " + sequenz + ")");
                _control.PlayerApi.LoadSequenzInSektorByNameAsync(sektor, sequenz);
            }

            public void loadsequenzinsektorbynameflyback(string sektor, string sequenz, int seconds)
            {
                ClassLogger.Trace($"JsEventHandler.LoadSequenzInSektorByName({sektor}, {sequenz}, {seconds})");
                _control.PlayerApi.LoadSequenzInSektorByNameFlybackAsync(sektor, sequenz, seconds);
            }

            public void loadsequenzinsektorbynameflybackname(string sektor, string sequenz, int seconds,
                string backsequenzname)
            {
                ClassLogger.Trace(
                    $"JsEventHandler.LoadSequenzInSektorByName({sektor}, {sequenz}, {seconds}, {backsequenzname})");
                _control.PlayerApi.LoadSequenzInSektorByNameFlybackNameAsync(sektor, sequenz, seconds, backsequenzname);
            }
        }
    }
}
