using System;
using System.IO;
using System.Net;
using NLog;

namespace dalvilio.Player.Datamanagement
{
    /// <summary>
    /// Sends the log files to the service when it asks for them.
    /// </summary>
    public static class LogUpload
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Each *.log file under logRoot (relative to appRoot when not rooted) goes by POST to url,
        /// with the Kennung as query value. Files still open for writing are read shared.
        /// </summary>
        public static void UploadLog(string kennung, string appRoot, string logRoot, string url)
        {
            try
            {
                var folder = Path.Combine(appRoot ?? string.Empty, logRoot ?? string.Empty);
                if (!System.IO.Directory.Exists(folder))
                {
                    ClassLogger.Warn("Logordner {0} nicht gefunden", folder);
                    return;
                }
                using (var client = new WebClient())
                {
                    foreach (var log in System.IO.Directory.GetFiles(folder, "*.log", SearchOption.AllDirectories))
                    {
                        ClassLogger.Info("Log {0} senden an {1}", log, url);
                        byte[] data;
                        using (var stream = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        using (var memory = new MemoryStream())
                        {
                            stream.CopyTo(memory);
                            data = memory.ToArray();
                        }
                        client.UploadData(string.Format("{0}?kennung={1}&name={2}", url, kennung, Uri.EscapeDataString(Path.GetFileName(log))), data);
                    }
                }
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Logs konnten nicht gesendet werden.");
            }
        }
    }
}
