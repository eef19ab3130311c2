/*
 * Checks that a peer process is alive over a named pipe. One side calls StartService to host a
 * server that pushes HealthPing messages to its clients on a timer and whenever a client writes.
 * The other side calls ConnectClient, which sends a first ping and restarts a miss timer on each
 * server message. Each interval without a message raises FailedCheckCount, and once it exceeds
 * MaxFailCount every further tick raises HealthCheckFailed and runs FailedAction. Timer callbacks
 * and pipe callbacks run on other threads and share the count under _countLock.
 */
using System;
using NamedPipeWrapper;
using NLog;

namespace dalvilio.Extern.Communication
{
    public class HealthCheck
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        private NamedPipeClient<HealthPing> _client = null;
        private NamedPipeServer<HealthPing> _server = null;
        /// <summary>
        /// The pipe name is the constructor's servicename plus ".healthcheck", so server and client
        /// must be built with the same servicename.
        /// </summary>
        private string ServiceName { get; set; } = null;
        private Double PingTime { get; set; }
        /// <summary>
        /// Counts client-timer ticks since the last server message and is set back to zero only by
        /// ResetHealthTimer.
        /// </summary>
        public int FailedCheckCount { get; private set; } = 0;

        /// <summary>
        /// Failure needs the count to be greater than this. With 3 and a 30 second interval, the
        /// fourth empty tick, about 120 seconds after the last message, raises it.
        /// </summary>
        public int MaxFailCount { get; set; } = 3;

        [Serializable]
        public class HealthPing
        {
            public Objects.Time Send = Objects.Time.Now;
            /// <summary>
            /// The client takes this as its next miss interval, so the server's value governs. A
            /// ping built with the parameterless constructor, such as the client's first ping,
            /// carries 30.
            /// </summary>
            public double PingTime = 30;

            public HealthPing() { }
            public HealthPing(double pingtimeseconds)
            {
                this.PingTime = pingtimeseconds;
            }
        }


        public event HealthCheckFailedhandler HealthCheckFailed;
        public delegate void HealthCheckFailedhandler (object sender, EventArgs args );

        /// <summary>
        /// Subscriber exceptions are logged and swallowed so they cannot break the timer callback
        /// that raises the event.
        /// </summary>
        public void RaiseHealthCheckFailed(EventArgs args)
        {
            try
            {
                HealthCheckFailed?.Invoke(this, args);
            }
            catch (Exception ex)
            {
                ClassLogger.Warn(ex);
            }
        }

        public event PositiveHealthCheckhandler PositiveHealthCheck;
        public delegate void PositiveHealthCheckhandler(object sender, EventArgs args);

        public void RaisePositiveHealthCheck(EventArgs args)
        {
            try
            {
                PositiveHealthCheck?.Invoke(this, args);
            }
            catch (Exception ex)
            {
                ClassLogger.Warn(ex);
            }
        }

        public Action FailedAction { get; set; }

        /// <summary>
        /// pingtimeseconds sets the server push interval and the client's first miss interval. The
        /// Elapsed handlers are attached once here, because the timers already exist from their
        /// field initializers.
        /// </summary>
        public HealthCheck(string servicename, double pingtimeseconds = 30)
        {
            this.ServiceName = servicename + ".healthcheck";
            this.PingTime = pingtimeseconds;
            _timer.Elapsed += (sender, args) =>
            {
                try
                {
                    // System.Timers.Timer raises Elapsed on pool threads, at the same time as pipe
                    // callbacks that reset the count.
                    lock (_countLock) FailedCheckCount++;
                    if (FailedCheckCount > MaxFailCount)
                    {//wait 3 misses than raise failed
                        ClassLogger.Warn($"Healtcheck failed. Trys : {FailedCheckCount} Service: {ServiceName}");
                        RaiseHealthCheckFailed(new EventArgs());
                        FailedAction?.Invoke();
                    }
                }
                catch (Exception e)
                {
                    ClassLogger.Warn(e);
                }
            };
            // Periodic pushes let connected clients reset their miss timers even when they send
            // nothing.
            _serverTimer.Elapsed += (sender, args) =>
            {
                PingClients();
            };
        }


        public void ConnectClient()
        {
            try
            {
                // Stops this instance's periodic pushes. A server that is still running keeps
                // answering client messages.
                _serverTimer.Stop();

                // An existing connection keeps its client and its running miss timer.
                if (IsClientConnected())
                {
                    return;
                }

                if (ServiceName == null)
                {
                    return;
                }

                // an earlier client that is not connected would go on reconnecting beside the new one
                _client?.Stop();
                _client = new NamedPipeClient<HealthPing>(ServiceName);
                _client.Disconnected += (connection =>
                {
                    ClassLogger.Info("Disconnected from HealthService {0}", ServiceName);
                });
                _client.Error += (exception =>
                {
                    ClassLogger.Warn(exception, "Error in HealthClient. ");
                });

                // Every server message zeroes the miss count and adopts the interval the server
                // sent.
                _client.ServerMessage += ((connection, message) =>
                {
                    ResetHealthTimer(message.PingTime);
                });

                _client.Connected += ((connection) =>
                {
                    // This first ping fires the server's ClientMessage handler, which pushes a
                    // ping back at once and so resets the count soon after connecting.
                    connection.PushMessage(new HealthPing());
                });
                // the misses count from here, also when the service never answers
                _timer.Interval = TimeSpan.FromSeconds(PingTime).TotalMilliseconds;
                _timer.Start();
                _client.Start();
            }
            catch (Exception ex)
            {
                ClassLogger.Warn(ex);
            }
        }

        public bool IsClientConnected()
        {
            if (_client != null && _client.IsConnected)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stopping the timer ends miss counting, but FailedCheckCount keeps its value until the
        /// next server message.
        /// </summary>
        public void DisconnectClient()
        {
            if (_client != null)
            {
                _client.Stop();
                _client = null;
            }
            _timer.Stop();
        }

        public void StartService()
        {
            try
            {
                // Repeat calls do nothing while a server exists.
                if (_server != null)
                {
                    return;
                }

                _server = new NamedPipeServer<HealthPing>(ServiceName);
                _server.ClientConnected += (connection) =>
                {
                    ClassLogger.Info("Client {0} connected to HealthService {1}", connection.Id, ServiceName);
                };
                _server.ClientDisconnected += (connection) =>
                {
                    ClassLogger.Info("Client {0} disconnected service {1}", connection.Id, ServiceName);
                };

                // A message from any client triggers a push of a fresh ping through the server.
                _server.ClientMessage += ((connection, message) =>
                {
                    PingClients();
                });
                _server.Error += (exception) =>
                {
                    ClassLogger.Warn(exception, "Error in HealthService. ");
                };

                _server.Start();
                PingClients();

                _serverTimer.Interval = TimeSpan.FromSeconds(PingTime).TotalMilliseconds;
                _serverTimer.Start();
            }
            catch (Exception ex)
            {
                ClassLogger.Warn(ex);
            }
        }

        /// <summary>
        /// _serverTimer keeps running after this, but its ticks push nothing because PingClients
        /// finds _server null.
        /// </summary>
        public void StopService()
        {
            if (_server == null)
            {
                return;
            }

            _server.Stop();
            _server = null;
        }

        private volatile System.Timers.Timer _timer = new System.Timers.Timer();
        private volatile System.Timers.Timer _serverTimer = new System.Timers.Timer();
        private readonly object _countLock = new object();

        /// <summary>
        /// The timer is stopped before the count is cleared and restarted after the new interval is
        /// set, so the next miss is counted a full interval from this message. The count is zeroed
        /// before the positive event is raised, so handlers see 0.
        /// </summary>
        private void ResetHealthTimer(double pingTime)
        {
            try
            {
                ClassLogger.Debug("Positive Health from Service {0}", ServiceName);
                _timer.Stop();
                lock (_countLock) FailedCheckCount = 0;
                RaisePositiveHealthCheck(new EventArgs());
                _timer.Interval = TimeSpan.FromSeconds(pingTime).TotalMilliseconds;
                _timer.Start();
                ClassLogger.Debug("FailedCheckCount from Service {0} is {1}", ServiceName, FailedCheckCount);
            }
            catch (Exception e)
            {
                ClassLogger.Warn(e);
            }
        }

        private void PingClients()
        {
            try
            {
                // With no server the null-conditional skips the push, and a failed push is only
                // logged.
                _server?.PushMessage(new HealthPing(PingTime));
            }
            catch (Exception ex)
            {
                ClassLogger.Warn(ex);
            }
        }
    }

}
