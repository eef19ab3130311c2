/*
 * Builds a Flash host page on disk, makes an Awesomium WebView transparent, copies a RenderBuffer
 * into a frozen WPF bitmap and measures a loaded page's full size by script. All methods are
 * static and share only the logger and the script constants. Each catches its own exceptions, logs
 * them and returns a fallback (an empty string, null or the given start size) instead of throwing.
 * GetWebSize is the public entry to the private ComputedSize, which resizes the view and pumps
 * WebCore.Update while it waits.
 */
using System;
using Awesomium.Core;
using NLog;
using dalvilio.Extensions;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Text;

namespace dalvilio.webshot
{
    /// <summary>
    /// Commen Extensions used in the Webshot process
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// javascript to get the size of the actual page
        /// </summary>
        private const string PageSizeFunc = @"(function() { var bodyElmnt = document.body; var html = document.documentElement; var height = Math.max( bodyElmnt.scrollHeight, bodyElmnt.offsetHeight, html.clientHeight, html.scrollHeight, html.offsetHeight ); var width = Math.max( bodyElmnt.scrollWidth, bodyElmnt.offsetWidth, html.clientWidth, html.scrollWidth, html.offsetWidth ); return [width,height]; })();";

        /// <summary>
        /// javascript to get the actual page size
        /// </summary>
        private const string ShowVals = @"(function() { var bodyElmnt = document.body; var html = document.documentElement; var ar = [bodyElmnt.scrollHeight, bodyElmnt.offsetHeight, html.clientHeight, html.scrollHeight, html.offsetHeight,bodyElmnt.scrollWidth, bodyElmnt.offsetWidth, html.clientWidth, html.scrollWidth, html.offsetWidth] ; return ar; })();";

        /// <summary>
        /// javascript to make the page backround transparent
        /// </summary>
        private const string TransparentPage = @"(function() { var bodyElmnt = document.body;bodyElmnt.style.cssText = 'background-color: transparent;opacity: 0.99;font-family: Arial;-webkit-font-smoothing: antialiased;text-shadow: 1px 1px 1px rgba(0,0,0,0.004);' })();";

        /// <summary>
        /// The logger instance
        /// </summary>
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Gets the path to an html file including flash embed
        /// </summary>
        /// <param name="spath">the folder</param>
        /// <param name="strfile"></param>
        /// <param name="width">the flash width</param>
        /// <param name="height">the flash height</param>
        /// <returns>the relative path</returns>
        public static string GetFlashHtml(string spath, string strfile, string width, string height)
        {
            try
            {
                string objectname = @"myFlashMovie";
                string strpage = string.Empty;
                string fpath = Path.Combine(spath, @"flashfile.html");

                // The page is written only when flashfile.html is missing in spath; an existing
                // file is returned unchanged, so later calls with another strfile, width or height
                // still get the first page.
                if (!File.Exists(fpath))
                {
                    strpage += @"<html xmlns=""http://www.w3.org/1999/xhtml"" xml:lang=""en"" lang=""en"">" + Environment.NewLine;
                    strpage += @"<head>" + Environment.NewLine;
                    strpage += @"<meta http-equiv=""Content-Type"" content=""text/html; charset=iso-8859-1"" />" + Environment.NewLine;
                    strpage += @"<meta name=""robots"" content=""noindex"" />" + Environment.NewLine;
                    strpage += @"<meta http-equiv=""Pragma"" content=""no-cache"" />" + Environment.NewLine;
                    strpage += @"<meta http-equiv=""cache-control"" content=""no-cache""/> " + Environment.NewLine;
                    strpage += @"<meta http-equiv=""Expires"" content=""-1"" />" + Environment.NewLine;
                    strpage += @"<title>animation</title>" + Environment.NewLine;
                    strpage += @"</head>" + Environment.NewLine;
                    strpage += @"<body leftmargin=""0"" topmargin=""0"" rightmargin=""0"" bottommargin=""0""> " + Environment.NewLine;

                    // strfile, width and height are inserted verbatim into the attributes, and the
                    // same file is given both as object data and as the movie param; ExactFit
                    // stretches the movie to the box and transparent wmode keeps the background
                    // see-through.
                    strpage += $@"<object data=""{strfile}"" type=""application/x-shockwave-flash"" width=""{width}"" height=""{height}"" id=""{objectname}"" >" + Environment.NewLine;
                    strpage += $@"<param name=""movie"" value=""{strfile}"">" + Environment.NewLine;
                    strpage += @"<param name=""quality"" value=""high"">" + Environment.NewLine;
                    strpage += @"<param name=""scale"" value=""ExactFit"">" + Environment.NewLine;
                    strpage += @"<param name=""wmode"" value=""transparent"">" + Environment.NewLine;
                    strpage += @"<param name=""menu"" value=""true"">" + Environment.NewLine;
                    strpage += @"</object>" + Environment.NewLine;
                    strpage += @"</body>" + Environment.NewLine;
                    strpage += @"</html>" + Environment.NewLine;
                    // Encoding.Default writes the text in the system's ANSI code page.
                    File.WriteAllText(fpath, strpage, Encoding.Default);

                }
                // The returned name is relative to spath, so callers must combine it with the same
                // folder they passed in.
                return @"flashfile.html";
            }
            catch (Exception e)
            {
                ClassLogger.ErrorException(@"Fehler bei GetFlashHtml. ", e);
                // An empty string tells the caller that the page could not be built or written.
                return string.Empty;
            }
        }

        /// <summary>
        /// Sets a web view to be transparent
        /// </summary>
        /// <param name="view">The webview</param>
        public static void SetTransparency(ref WebView view)
        {
            try
            {
                // The view flags are set first and WebCore.Update pumps the core so they take
                // effect before the script restyles the body; the second Update lets the script's
                // style change be processed.
                view.FlushAlpha = false;
                view.IsTransparent = true;

                WebCore.Update();

                view.ExecuteJavascript(TransparentPage);

                WebCore.Update();
            }
            catch (Exception e)
            {
                // Failures are only logged at info level, and the view keeps whatever state it
                // reached before the failing step.
                ClassLogger.InfoException(@"Fehler bei SetTransparency", e);
            }
        }

        /// <summary>
        /// Converts the Awesomium RenderBuffer to WriteableBitmap
        /// </summary>
        /// <param name="buffer">the renderbuffer</param>
        /// <returns>the WriteableBitmap</returns>
        public static WriteableBitmap ToWBitmap(RenderBuffer buffer)
        {
            try
            {
                if (buffer == null)
                {
                    ClassLogger.Warn(@"Render buffer null !");
                    return null;
                }
                // Pbgra32 uses 4 bytes per pixel, so the row span given to CopyTo is Width*4; for
                // example, 800 px wide gives 3200 bytes per row. At 96 dpi one pixel equals one
                // device-independent unit.
                WriteableBitmap bmap = new WriteableBitmap(buffer.Width, buffer.Height, 96, 96, PixelFormats.Pbgra32, BitmapPalettes.WebPaletteTransparent);
                // The lock is held while CopyTo writes into BackBuffer, and AddDirtyRect over the
                // full area before Unlock marks the whole image as changed.
                bmap.Lock();
                buffer.CopyTo(bmap.BackBuffer, buffer.Width * 4, 4, false);
                bmap.AddDirtyRect(new Int32Rect(0, 0, buffer.Width, buffer.Height));
                bmap.Unlock();
                RenderOptions.SetBitmapScalingMode(bmap, BitmapScalingMode.HighQuality);
                // Freezing makes the bitmap read-only and usable from threads other than the one
                // that created it.
                if (bmap.CanFreeze)
                    bmap.Freeze();
                return bmap;
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
                return null;
            }
        }

        /// <summary>
        /// Computed the actual Size of a webpage. Uses Javascript in the WebView.
        /// </summary>
        /// <param name="webview">The WebView</param>
        /// <param name="std">The start size</param>
        /// <returns></returns>
        private static Size ComputedSize(WebView webview, Size std)
        {
            try
            {
                if (webview == null) return std;
                // The view is first set to the start size so the page lays out at that width
                // before it is measured.
                webview.Resize(std.Width.ToInt(), std.Height.ToInt());
                DateTime start = DateTime.Now;
                // Polls every 20 ms and pumps WebCore.Update so the resize can proceed; it stops
                // after 3 seconds or once the view is no longer live, and measuring goes on either
                // way.
                while (webview != null && webview.IsLive && webview.IsResizing && DateTime.Now <= start.AddSeconds(3))
                {
                    System.Threading.Thread.Sleep(20);
                    WebCore.Update();
                }
                // The script returns [width, height], each the largest of the body's and document
                // element's scroll, offset and client values; the call waits up to 2000 ms.
                JSValue sizeResult = webview.ExecuteJavascriptWithResult(PageSizeFunc, 2000);
                if (sizeResult != null)
                {
                    if (sizeResult.Type == JSValueType.Array)
                    {
                        // Each dimension falls back to the start size on its own: with std 10x10
                        // and a result of [1280, "x"], the size becomes 1280x10. An array of any
                        // other length leaves std unchanged.
                        Size pageSize = std;
                        JSValue[] arr = sizeResult.GetArray();
                        WebCore.Update();
                        if (arr.Length == 2)
                        {
                            if (arr[0].Type == JSValueType.Double || arr[0].Type == JSValueType.Integer)
                            {
                                pageSize.Width = arr[0].ToDouble();
                                arr[0].Dispose();
                            }
                            if (arr[1].Type == JSValueType.Double || arr[1].Type == JSValueType.Integer)
                            {
                                pageSize.Height = arr[1].ToDouble();
                                arr[1].Dispose();
                            }
                        }
                        sizeResult.Dispose();
                        return pageSize;
                    }
                }
                // A null or non-array result, such as from a timeout or a script error, yields the
                // start size.
                return std;
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
                return std;
            }
        }

        /// <summary>
        /// Gets the real size of a webpage 
        /// </summary>
        /// <param name="webView">the awesomium webview</param>
        /// <param name="stdSize">The start size of the webview</param>
        /// <returns>the real size of the loaded webpage</returns>
        public static Size GetWebSize(WebView webView, Size stdSize)
        {
            try
            {
                // ComputedSize already catches its own exceptions; this outer catch also returns
                // stdSize if anything escapes.
                return ComputedSize(webView, stdSize);
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
                return stdSize;
            }
        }
    }
}
