using System;
using System.Net.NetworkInformation;
using NLog;

namespace dalvilio.IOEx.Network
{
    /// <summary>
    /// Beobachtet die Netzwerkverbindung und protokolliert, wenn sie verfügbar oder getrennt wird;
    /// Close beendet die Beobachtung.
    /// </summary>
    public class Connectivity
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private static readonly object SyncRoot = new object();
        private static volatile Connectivity _instance;

        private bool _closed;

        private Connectivity()
        {
            NetworkChange.NetworkAvailabilityChanged += OnAvailabilityChanged;
            Logger.Info("Netzwerk verfügbar: {0}", NetworkInterface.GetIsNetworkAvailable());
        }

        public static Connectivity Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                            _instance = new Connectivity();
                    }
                }
                return _instance;
            }
        }

        private void OnAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            Logger.Warn("Netzwerk verfügbar: {0}", e.IsAvailable);
        }

        public void Close()
        {
            if (_closed) return;
            _closed = true;
            NetworkChange.NetworkAvailabilityChanged -= OnAvailabilityChanged;
        }
    }
}
