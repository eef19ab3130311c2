/*
 * Loads each page of a job into an Awesomium WebView, cuts the page into tiles, renders them and
 * adds the tiles to the job. RunAll hands each URI of the job's WebSource to Run. Run gets a view
 * from WebCoreManager and waits for loading with polling loops that call WebCore.Update, time out
 * and sleep between passes. It then applies the job's sizing rules, resizes the view and scrolls
 * it across a grid of tiles, rendering each tile into a WriteableBitmap and optionally saving it
 * as PNG. ClearView releases the view in every case, and ViewOnLogin answers login requests while
 * the view is alive.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using Awesomium.Core;
using dalvilio.Extensions;
using dalvilio.IOEx.IP;
using dalvilio.Objects;
using NLog;

namespace dalvilio.webshot
{
    /// <summary>Class to generate webshots.</summary>
    public class WebShot
    {
       
        /// <summary>
        /// My current class logger
        /// </summary>
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();
        #region Static methods
        /// <summary>
        /// Runs the job.
        /// </summary>
        /// <param name="job">The job.</param>
        /// <returns>Job.</returns>

        public static Job RunAll(Job job)
        {
            // Any exception is logged, not rethrown, so the job is returned with whatever images
            // were collected up to that point.
            try
            {

                foreach (Uri src in job.WebSource)
                {
                    // Run catches its own exceptions, so a failing URI does not stop the loop from
                    // going on to the next one.
                    Run(ref job, src);
                }

                              

            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
            finally
            {
                // Logged in the finally block, so it appears even after an error.
                ClassLogger.Info("Job Complete");
            }
            return job;
        }
        /// <summary>Runs the specified source.</summary>
        /// <param name="job">The job reference.</param>
        /// <param name="src">The current uri.</param>
        private static void Run(ref Job job, Uri src)
        {
            // Declared outside the try block so that the finally block of Run can release it.
            WebView awebView = null;
            try
            {

                // True once more than span has passed since time; it backs the 15 second load
                // timeout, the 5 second resize timeout and the 500 ms wait after each scroll.
                Func<DateTime, TimeSpan, bool> hasElapsed = (time, span) => (DateTime.Now - time) > span;
                int maxTileSize = 8000; //awsome imagewriter limit
                awebView = WebCoreManager.GetView(job.StartSize.Width.ToInt(), job.StartSize.Height.ToInt());

                // Both flags are set by event handlers and polled by the waiting loops, which also
                // force them to true on timeout.
                bool finishedloading = false;
                bool finishedResizing = false;
                awebView.LoginRequest += ViewOnLogin;
                awebView.LoadCompleted += (sender, args) => { finishedloading = true; };
                awebView.Stop();
                awebView.Source = src;
                WebCore.Update();
                System.Windows.Forms.Application.DoEvents();
                DateTime zero = DateTime.Now;
                // Ends when the page stops loading, LoadCompleted fires, or 15 seconds pass; after
                // a timeout the run goes on with whatever has loaded.
                while (awebView.IsLoadingPage && !finishedloading)
                {
                    WebCore.Update();
                   

                    if (hasElapsed(zero, TimeSpan.FromSeconds(15)))
                    {
                        finishedloading = true;
                    }
                    Thread.Sleep(100);
                }

                if (job.IsTransparent)
                    Common.SetTransparency(ref awebView);

                // Size is a struct, so newSize is a copy and job.StartSize is unchanged; for
                // Smaller the matching dimension is set to 10 before the page size is measured.
                Size newSize = job.StartSize;
                if (job.VerticalSizing == SizingSettings.Smaller) newSize.Height = 10;
                if (job.HorizontalSizing == SizingSettings.Smaller) newSize.Width = 10;
                Size webSize = Common.GetWebSize(awebView, newSize);


                // With a start height of 1080 and a measured height of 3000: None gives 1080,
                // Smaller caps it at 1080, Bigger keeps 3000 (it only raises heights below 1080),
                // and All keeps 3000.
                switch (job.VerticalSizing)
                {
                    case SizingSettings.None:
                        webSize.Height = job.StartSize.Height;
                        break;
                    case SizingSettings.Smaller:
                        if (webSize.Height > job.StartSize.Height)
                            webSize.Height = job.StartSize.Height;
                        break;
                    case SizingSettings.Bigger:
                        if (webSize.Height < job.StartSize.Height)
                            webSize.Height = job.StartSize.Height;
                        break;
                    case SizingSettings.All:
                        break;
                }
                // Applies the same four rules to the width.
                switch (job.HorizontalSizing)
                {
                    case SizingSettings.None:
                        webSize.Width = job.StartSize.Width;
                        break;
                    case SizingSettings.Smaller:
                        if (webSize.Width > job.StartSize.Width)
                            webSize.Width = job.StartSize.Width;
                        break;
                    case SizingSettings.Bigger:
                        if (webSize.Width < job.StartSize.Width)
                            webSize.Width = job.StartSize.Width;
                        break;
                    case SizingSettings.All:
                        break;
                }
                // Division is in double, so a width of 20000 gives ceiling(2.5) = 3 tiles, each
                // 6666.67 wide; a size of 0 gives 0 tiles and no images.
                double numWidthTests = Math.Ceiling(webSize.Width / maxTileSize); //imageviewer limit width
                double numHeightTests = Math.Ceiling(webSize.Height / maxTileSize); //imageviewer limit height
                // Each dimension is split evenly, so every tile is the same size and no larger
                // than maxTileSize.
                Size gridSize = new Size(webSize.Width / numWidthTests,
                    webSize.Height / numHeightTests);

                // The view is only resized when at least one axis may differ from the start size.
                if (job.VerticalSizing != SizingSettings.None || job.HorizontalSizing != SizingSettings.None)
                {
                    awebView.ResizeComplete += (sender, args) => { finishedResizing = true; };

                    if (job.VerticalSizing == SizingSettings.None) gridSize.Height = job.StartSize.Height; //set optimal size for grid tests
                    if (job.HorizontalSizing == SizingSettings.None) gridSize.Width = job.StartSize.Width;
                    //set optimal size for resizing
                 
                    awebView.Resize((int)gridSize.Width, (int)gridSize.Height);
                    WebCore.Update();

                    // When the requested tile size equals newSize, finishedResizing is set at once
                    // and the wait below is skipped.
                    if (gridSize == newSize)
                        finishedResizing = true;

                    zero = DateTime.Now;
                    // Waits for ResizeComplete or for 5 seconds, whichever comes first.
                    while (!finishedResizing)
                    {
                        WebCore.Update();
                       

                        if (hasElapsed(zero, TimeSpan.FromSeconds(5)))
                        {
                            finishedResizing = true;
                        }
                        Thread.Sleep(100);
                    };
                }

                // The outer loop walks columns and the inner loop walks rows. For a 6000 by 20000
                // page this gives tiles (0,0), (0,1) and (0,2), scrolled to y offsets 0, 6666 and
                // 13333.
                for (int width = 0; width < numWidthTests; width++)
                {
                    for (int height = 0; height < numHeightTests; height++)
                    {

                        awebView.ExecuteJavascriptWithResult($"window.scrollTo({(int)(width * gridSize.Width)},{(int)(height * gridSize.Height)});");
                        DateTime zeroRender = DateTime.Now;
                        // Pumps events and WebCore updates for 500 ms after each scroll, before
                        // the view is rendered.
                        while (!hasElapsed(zeroRender, TimeSpan.FromMilliseconds(500)))
                        {
                            WaiterNonBlocking.DoEvents();
                            WebCore.Update();                           
                            Thread.Sleep(100);
                        };
                        var buffer = awebView.Render();                

                        WriteableBitmap img = Common.ToWBitmap(buffer);
                        

                        if (job.SavePng && !string.IsNullOrEmpty(job.SavePngPath))
                        {
                            try
                            {
                                string newDir = job.SavePngPath;
                                newDir = Path.Combine(newDir,
                                    src.Segments.Length >1 ? src.Segments[src.Segments.Length - 2].Replace("/", string.Empty) :
                                    src.Segments[src.Segments.Length - 1].Replace("/", string.Empty));
                                if (!Directory.Exists(newDir))
                                    Directory.CreateDirectory(newDir);


                                // The name holds the host, the tile indices and the current ticks;
                                // the first tile is named preview.png instead, and that file is
                                // replaced on each run.
                                string fName = $"{src.DnsSafeHost}_wpart{width}_hpart{height}_{DateTime.Now.Ticks}.png";
                                if (width == 0 && height == 0)
                                    fName = "preview.png";

                                fName=Path.Combine(newDir,fName);

                               
                                PngBitmapEncoder generator = new PngBitmapEncoder();
                                generator.Frames.Add(BitmapFrame.Create(img));
                                // Create truncates, so a shorter new preview.png leaves no bytes
                                // of an older, longer file.
                                using (FileStream stream = File.Create(fName))
                                {
                                    generator.Save(stream);
                                    stream.Close();
                                }
                               
                            }
                            catch (Exception e)
                            {
                                // A save failure is only logged; the tile is still added to
                                // PageImages below.
                                ClassLogger.Error(e);
                            }
                        }
                        // Tiles are added in the order of the loops, so every row of column 0
                        // comes before column 1.
                        job.PageImages.Add(new ImageData(img));

                    }
                }

            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
            finally
            {
                // Releases the view whether the run succeeds or fails.
                ClearView(awebView);
            }

        }
        /// <summary>
        /// Unsubscribes ViewOnLogin before the view is stopped and closed, so a released view no
        /// longer points to this handler.
        /// </summary>
        private static void ClearView(WebView view)
        {
            try
            {
                if (view == null)
                    return;
                view.LoginRequest -= ViewOnLogin;
                WebCoreManager.ReleaseView(ref view);
                view = null;
            }
            catch (Exception e)
            {
               ClassLogger.Error(e);
            }

        }
        /// <summary>View logins if neccessary.</summary>
        /// <param name="sender">Sender-object.</param>
        /// <param name="loginEventArgs">Login-Args.</param>
        private static void ViewOnLogin(object sender, LoginRequestEventArgs loginEventArgs)
        {

            // Login requests that do not come from a proxy are cancelled; proxy logins get the
            // credentials held by ProxyManager.Instance.
            if (!loginEventArgs.IsProxy)
            {
                loginEventArgs.Cancel = true;
                return;
            }

            loginEventArgs.Cancel = false;
            loginEventArgs.Username = ProxyManager.Instance.UserName;
            loginEventArgs.Password = ProxyManager.Instance.Password;
        }
        #endregion Static methods
    }
}
