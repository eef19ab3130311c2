using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using dalvilio.Extensions;
using Awesomium.Core;
using dalvilio.IOEx.IP;
using dalvilio.Objects;
using dalvilio.Settings.Configuration;
using NLog;

namespace dalvilio.webshot
{
    /// <inheritdoc />
    /// <summary>
    /// The WebShot awesomium IWebShotRenderAsync Implementation
    /// </summary>
    public class CustomRenderAweAsync: IWebShotRenderAsync, IDisposable
    {
        /// <summary>
        /// The logger instance
        /// </summary>
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Handler to provide await for document load
        /// </summary>
        private readonly OneShotHandlerQueue<EventArgs> _oneshotload;

        /// <summary>
        /// Handler to provide wait for document resize
        /// </summary>
        private readonly OneShotHandlerQueue<ResizeEventArgs> _oneshotresize;

        /// <summary>
        /// The WebView
        /// </summary>
        private WebView _view;

        /// <summary>
        /// javascript to get the size of the actual page
        /// </summary>
        private const string PageSizeFunc = @"(function() { var bodyElmnt = document.body; var html = document.documentElement; var height = Math.max( bodyElmnt.scrollHeight, bodyElmnt.offsetHeight, html.clientHeight, html.scrollHeight, html.offsetHeight ); var width = Math.max( bodyElmnt.scrollWidth, bodyElmnt.offsetWidth, html.clientWidth, html.scrollWidth, html.offsetWidth ); return [width,height]; })();";

        /// <summary>
        /// javascript to make the page backround transparent
        /// </summary>
        private const string TransparentPage = @"(function() { var bodyElmnt = document.body;bodyElmnt.style.cssText = 'background-color: transparent;opacity: 0.99;font-family: Arial;-webkit-font-smoothing: antialiased;text-shadow: 1px 1px 1px rgba(0,0,0,0.004);' })();";

        /// <summary>
        /// Gets the actual loaded url 
        /// </summary>
        public Uri ActUri { get; private set; }

        /// <inheritdoc />
        /// <summary>
        /// Default constructor for The WebshotRender
        /// </summary>
        public CustomRenderAweAsync()
        {
            _oneshotload = new OneShotHandlerQueue<EventArgs>();
            _oneshotresize = new OneShotHandlerQueue<ResizeEventArgs>();
            try
            {
                // If creating the view fails, _view stays null and later calls log or fail inside
                // their own try blocks.
                _view = GetView();
                _view.ResizeComplete += _oneshotresize.Handle;
                _view.LoadCompleted += _oneshotload.Handle;
                _view.LoginRequest += (sender, args) =>
                {
                    // Only proxy login requests are answered with the proxy manager's
                    // credentials; every other login is cancelled.
                    if (!args.IsProxy)
                    {
                        args.Cancel = true;
                        return;
                    }
                    args.Cancel = false;
                    args.Username = ProxyManager.Instance.UserName;
                    args.Password = ProxyManager.Instance.Password;
                };
            }
            catch (Exception e)
            {
                ClassLogger.Warn(e);
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Removes the rendersource from memory on dispose
        /// </summary>
        public void Dispose()
        {
            // Unsubscribes before closing so no queued callback runs against a closed view.
            if (_view == null) return;
            _view.ResizeComplete -= _oneshotresize.Handle;
            _view.LoadCompleted -= _oneshotload.Handle;
            ReleaseView();
            _view = null;
        }

        /// <inheritdoc />
        /// <summary>
        /// Navigate the rendersource to a given url async
        /// </summary>
        /// <param name="url">target url</param>
        /// <returns>an awaitable task</returns>
        public Task Navigate(Uri url)
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            try
            {
                ActUri = url;
                // Spins until any current load finishes; otherwise its LoadCompleted would fire
                // the new one-shot callback early.
                while (_view.IsLoadingPage)
                {
                    WebCore.Update();
                    
                }
                // Registered before setting Source so a fast load cannot complete before the
                // callback is queued.
                _oneshotload.Add((sender,args)=> tcs.SetResult(true));
                _view.Source = url;
            }
            catch (Exception e)
            {
                ClassLogger.WarnException(@"cant navigate", e);
                tcs.SetResult(false);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Resizes the rendersource async
        /// </summary>
        /// <param name="width">target width</param>
        /// <param name="height">target height</param>
        /// <returns>an awaitable task</returns>
        public Task Resize(int width, int height)
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            try
            {
                // The resize event completes the task once the resize has finished.
                _oneshotresize.Add((sender, args) =>
                {
                    tcs.TrySetResult(true);
                });
                
                ThreadManager.OnUi(() =>
                {
                    // A resize that does not start raises no event, so the task ends here with
                    // false; so it does when the view was closed meanwhile.
                    try
                    {
                        if (!_view.Resize(width, height))
                            tcs.TrySetResult(false);
                    }
                    catch (Exception e)
                    {
                        ClassLogger.WarnException(@"cant resize", e);
                        tcs.TrySetResult(false);
                    }
                });
            }
            catch (Exception e)
            {
                ClassLogger.WarnException(@"cant resize", e);
                tcs.SetResult(false);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Gets the computed size of the loaded webpage async. Uses Javascript in the WebView.
        /// </summary>
        /// <param name="std">the starting size of ne webview</param>
        /// <returns>the computed size</returns>
        public Task<Size> GetFullSize(Size std)
        {
            TaskCompletionSource<Size> tcs = new TaskCompletionSource<Size>();
            try
            {
                if (_view != null)
                {
                    // Measurement waits for the resize so the page has laid out at the start width
                    // first.
                    Resize(std.Width.ToInt(), std.Height.ToInt()).ContinueWith(task => ThreadManager.OnUi(() =>
                        {
                            try
                            {
                                // Runs on the UI thread, since script calls on the view are made
                                // there; times out after 2000 ms.
                                JSValue sizeResult = _view.ExecuteJavascriptWithResult(PageSizeFunc, 2000);
                                if (sizeResult != null)
                                {
                                    if (sizeResult.Type == JSValueType.Array)
                                    {
                                        JSValue[] arr = sizeResult.GetArray();
                                        if (arr.Length == 2)
                                        {
                                            // Each value falls back separately, so a non-numeric
                                            // height still keeps a measured width.
                                            std.Width = GetDouble(arr[0], std.Width).Value;
                                            std.Height = GetDouble(arr[1], std.Height).Value;
                                        }
                                    }

                                    sizeResult.Dispose();
                                }
                            }
                            catch (Exception e)
                            {
                                // E.g. the view was closed meanwhile: the task still completes.
                                ClassLogger.Error(e);
                            }

                            tcs.SetResult(std);

                        }));
                }
                else
                {
                    tcs.SetResult(std); 
                }
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
                tcs.SetResult(std);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Renders the rendersource and crops motive
        /// <remarks>already cropping because of transparency</remarks>
        /// </summary>
        /// <returns>a WriteableBitmap of the rendersource</returns>
        public Task<BitmapSource> RenderAsync()
        {
            TaskCompletionSource<BitmapSource> tcs = new TaskCompletionSource<BitmapSource>();
            try
            {
                RenderBuffer buffer = _view.Render();
                // Four bytes per pixel in Pbgra32 must match the stride and depth arguments of
                // CopyTo.
                WriteableBitmap bmap = new WriteableBitmap(buffer.Width, buffer.Height, 96, 96, PixelFormats.Pbgra32, BitmapPalettes.WebPaletteTransparent);
                bmap.Lock();
                buffer.CopyTo(bmap.BackBuffer, buffer.Width * 4, 4, false);
                bmap.AddDirtyRect(new Int32Rect(0, 0, buffer.Width, buffer.Height));
                bmap.Unlock();
                RenderOptions.SetBitmapScalingMode(bmap, BitmapScalingMode.HighQuality);
                // Frozen so the image can cross threads to the PNG encoder.
                if (bmap.CanFreeze)
                    bmap.Freeze();
                tcs.SetResult(bmap);
            }
            catch (Exception e)
            {
                ClassLogger.WarnException(@"cant render", e);
                tcs.SetException(e);
            }
            
            return tcs.Task;
        }

        /// <inheritdoc />
        /// <summary>
        /// Scrolls the rendersoutce document to a target position
        /// </summary>
        /// <param name="xpos">x position</param>
        /// <param name="ypos">y position</param>
        public void ScrollTo(int xpos, int ypos)
        {
            try
            {
                // The numbers are formatted with the current culture; as integers they carry no
                // decimal separator.
                string scrollscript = $@"window.scrollTo({xpos},{ypos})";
                _view.ExecuteJavascript(scrollscript);
            }
            catch (Exception e)
            {
                ClassLogger.WarnException(@"cant scroll", e);
            }
        }

        /// <summary>
        /// Sets the transparency of the web document
        /// </summary>
        public void SetTransparent()
        {
            try
            {
                // Unlike Common.SetTransparency, the core is not pumped here, so the change takes
                // effect on the next update.
                _view.FlushAlpha = false;
                _view.IsTransparent = true;
                _view.ExecuteJavascript(TransparentPage);
            }
            catch (Exception e)
            {
                ClassLogger.InfoException(@"Fehler bei SetTransparency", e);
            }
        }

        /// <summary>
        /// Converts JSValue to float value
        /// </summary>
        /// <param name="val">the JSValue</param>
        /// <param name="stddouble">the starting value</param>
        /// <returns>The converted value</returns>
        private static double? GetDouble(JSValue val, double? stddouble=null)
        {
            if (val.Type == JSValueType.Integer || val.Type == JSValueType.Double)
            {
                double d = val.ToDouble();
                val.Dispose();
                return d;
            }
            return stddouble;
        }

        /// <summary>
        /// Initializes the awesomium webcore. Once
        /// </summary>
        public static void InitCore()
        {
            // Does nothing once the core is running or shutting down, so repeated calls are
            // harmless.
            try
            {
                if (WebCore.IsRunning || WebCore.IsShuttingDown)
                    return;
                WebCore.ShuttingDown += (sender, args) => ClassLogger.Warn(@"WebCore ShutDown");
                WebCoreConfig conf = new WebCoreConfig
                {
                    LogLevel = Awesomium.Core.LogLevel.Verbose,
                    AutoUpdatePeriod = Config<PlayerConfig>.Settings.PlayerSettings.SpotSettings.WebUpdateTime,
                    CustomCSS = Config<PlayerConfig>.Settings.PlayerSettings.SpotSettings.WebCSS,
                    ProxyServer = @"auto",
                    AcceptLanguageOverride = CultureInfo.CurrentCulture.Name,
                    DisableSameOriginPolicy = true
                };
                WebCore.Initialize(conf, true);
                ClassLogger.Info(@"Webcore init abgeschlossen");
            }
            catch (Exception e)
            {
                ClassLogger.ErrorException(@"Fehler bei InitCore", e);
            }
        }

        /// <summary>
        /// Gets a new and preconfigured webview
        /// </summary>
        /// <returns>the WebView</returns>
        private static WebView GetView(int width = 10, int height = 10)
        {
            try
            {
                WebView view = WebCore.CreateWebView(width, height);
                if (WebCore.IsAutoUpdateEnabled)
                    view.SelfUpdate = true;
                return view;
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
                return null;
            }
        }

        /// <summary>
        /// Releases the current WebView
        /// </summary>
        private void ReleaseView()
        {
            try
            {
                if (_view == null) return;
                // Only a live view is stopped; Close runs either way.
                if (_view.IsLive)
                    _view.Stop();
                _view.Close();
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }
    }
}
