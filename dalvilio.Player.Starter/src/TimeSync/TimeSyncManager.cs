using System;
using System.Globalization;
using System.Net;
using dalvilio.Player.Datamanagement;
using NLog;

namespace dalvilio.TimeSync
{
    /// <summary>
    /// Stellt die Systemzeit nach der Uhr des Zeitdienstes: dessen Antwort auf eine Anfrage an
    /// ServiceUrl trägt die Serverzeit im HTTP-Kopf "Date" (UTC).
    /// </summary>
    public class TimeSyncManager
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();
        private static readonly object SyncRoot = new object();
        private static volatile TimeSyncManager _instance;

        private TimeSyncManager()
        {
        }

        public static TimeSyncManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                            _instance = new TimeSyncManager();
                    }
                }
                return _instance;
            }
        }

        public string ServiceUrl { get; set; } = string.Empty;

        public void SyncTime()
        {
            try
            {
                string date;
                var request = (HttpWebRequest)WebRequest.Create(ServiceUrl);
                request.Method = "HEAD";
                request.Timeout = 10000;
                try
                {
                    using (var response = request.GetResponse())
                    {
                        date = response.Headers["Date"];
                    }
                }
                catch (WebException ex) when (ex.Response != null)
                {
                    // An error status still carries the server's date.
                    using (var response = ex.Response)
                    {
                        date = response.Headers["Date"];
                    }
                }

                if (string.IsNullOrEmpty(date))
                {
                    ClassLogger.Warn("Zeitdienst {0} liefert keine Zeit", ServiceUrl);
                    return;
                }

                var utc = DateTime.ParseExact(date, "r", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                ClassLogger.Info("Serverzeit {0:u}, Abweichung {1}", utc, utc - DateTime.UtcNow);
                SystemTime.SetTime((ushort)utc.Day, (ushort)utc.Month, (ushort)utc.Year, (ushort)utc.Hour, (ushort)utc.Minute, (ushort)utc.Second);
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Zeit konnte nicht synchronisiert werden");
            }
        }
    }
}
