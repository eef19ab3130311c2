using System;
using System.Collections.Generic;
using System.Linq;
using dalvilio.Extern.PlayerService;
using dalvilio.PlayerserviceConnector;
using dalvilio.Settings.Configuration;
using NLog;

namespace dalvilio.PlayerLib
{
    /// <summary>
    /// Collects the spot events (ad-hoc spot started/removed) and sends them to the player service
    /// with the data management's connector. Events the service did not confirm stay queued and go
    /// with the next send.
    /// </summary>
    public class PlayerEventManager
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();
        private static readonly object SyncRoot = new object();
        private static volatile PlayerEventManager _instance;

        private readonly List<PlayerEvent> _events = new List<PlayerEvent>();
        private readonly object _sendLock = new object();

        private PlayerEventManager()
        {
        }

        public static PlayerEventManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null) _instance = new PlayerEventManager();
                    }
                }
                return _instance;
            }
        }

        public void AddEvent(PlayerEvent playerEvent)
        {
            if (playerEvent == null) return;
            lock (_events) _events.Add(playerEvent);
            ThreadManager.Execute(SendEvents);
        }

        public void SendEvents()
        {
            // In offline mode there is no service; the events wait.
            if (Config<PlayerConfig>.Settings.PlayerSettings.UseOffline) return;
            lock (_sendLock)
            {
                try
                {
                    List<PlayerEvent> pending;
                    lock (_events) pending = _events.ToList();
                    if (pending.Count == 0) return;

                    var confirmed = new HashSet<Guid>(Connector.Instance.SubmitEvents(pending) ?? Enumerable.Empty<Guid>());
                    lock (_events) _events.RemoveAll(e => confirmed.Contains(e.EventId));
                    ClassLogger.Info("Events sent: {0}, confirmed: {1}", pending.Count, confirmed.Count);
                }
                catch (Exception ex)
                {
                    ClassLogger.Warn(ex);
                }
            }
        }
    }
}
