using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Windows.Forms;
using dalvilio.Extern.PlayerService;
using NLog;

namespace dalvilio.Player.Datamanagement
{
    /// <summary>
    /// Takes a picture of the primary screen and uploads it when the service asks for one.
    /// </summary>
    public static class ScreenCapture
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Only when SendScreenshot is set. The PNG goes by POST to ScreenshotUrl with the Kennung
        /// and file name as query values; a failure is only logged.
        /// </summary>
        public static void CheckAndSendScreenShot(UpdateResponse response, string kennung)
        {
            if (response == null || !response.SendScreenshot) return;
            try
            {
                ClassLogger.Info("Screenshot senden an {0}", response.ScreenshotUrl);
                var bounds = Screen.PrimaryScreen.Bounds;
                using (var bitmap = new Bitmap(bounds.Width, bounds.Height))
                using (var png = new MemoryStream())
                using (var client = new WebClient())
                {
                    using (var graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
                    }
                    bitmap.Save(png, ImageFormat.Png);
                    client.UploadData(string.Format("{0}?kennung={1}&name={1}.png", response.ScreenshotUrl, kennung), png.ToArray());
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Screenshot konnte nicht gesendet werden.");
            }
        }
    }
}
