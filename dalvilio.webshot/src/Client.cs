using System;
using System.Diagnostics;
using dalvilio.Extern.Communication;
using dalvilio.SystemEx;
using dalvilio.webshot.IPC;
using NamedPipeWrapper;
using NLog;

namespace dalvilio.webshot
{
    /// <inheritdoc />
    /// <summary>
    /// The Client class is the IPC client
    /// </summary>
    public class Client: IDisposable
    {
       
        /// <summary>
        /// WebShotCompleteHandler delegate
        /// </summary>
        /// <param name="sender">The Ipc Client</param>
        /// <param name="args">The finished job</param>
        public delegate void WebShotCompleteHandler(object sender, Job args);

        /// <summary>
        /// The logger instance
        /// </summary>
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The single instance of the Client
        /// </summary>
        private static volatile Client _instance;

        /// <summary>
        /// The single instance sync root
        /// </summary>
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// The HealthChecker
        /// </summary>
        private readonly HealthCheck _check = new HealthCheck(@"dalvilio.webshot", 30);

        /// <summary>
        /// The NamedPipe IPC client instance
        /// </summary>
        private readonly NamedPipeClient<WebShotMessage> _client = new NamedPipeClient<WebShotMessage>(@"dalvilio.webshot");

        /// <summary>
        /// Owns one pipe client; the health check restarts the server process through Start
        /// whenever it reports a failure.
        /// </summary>
        private Client()
        {
            // Start is the recovery path, so a failed health check kills any running server and
            // launches a fresh one.
            _check.FailedAction = Start;
            _client.Connected += (connection => ClassLogger.Info(@"Connected to IPC Server"));
            _client.Disconnected += (connection => ClassLogger.Info(@"Disconnected from IPC Sever"));
            _client.Error += (exception => ClassLogger.Warn(exception, @"Error in IPC"));
            _client.ServerMessage += WebShotClientMessage;
            // Starting before any subscriber exists means JobComplete messages arriving early
            // raise WebShotComplete with no listener and are dropped.
            _client.Start(false);
        }


        /// <summary>
        /// Gets the single instance
        /// </summary>
        public static Client Instance
        {
            get
            {
                // Double-checked locking; the volatile field keeps a second thread from seeing a
                // half-built instance.
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        // Re-checked inside the lock so two threads that both saw null build only
                        // one Client.
                        _instance = _instance ?? new Client();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Informs about a finished job
        /// </summary>
        public event WebShotCompleteHandler WebShotComplete;

        /// <summary>
        /// triggers the WebShotComplete event
        /// </summary>
        /// <param name="args">the finished job</param>
        private void OnWebShotComplete(Job args) => WebShotComplete?.Invoke(this, args);

        /// <inheritdoc />
        /// <summary>
        /// Closes the IPC client and stops the HealthChecker
        /// </summary>
        public void Dispose()
        {
            // The health check is stopped first so stopping the pipe does not trigger a restart
            // through FailedAction.
            _check.DisconnectClient();
            _client.Stop();
        }

        /// <summary>
        /// Sends a request with the given job to the server
        /// </summary>
        /// <param name="job">the job containing the needed data</param>
        public void RequestJob(Job job)
        {
            // A job pushed while disconnected would wait or be lost, so one connection attempt is
            // made first.
            if (!_client.IsConnected)
            {
                _client.Start(false);
                // Waits at most two seconds; if the server is still not up, the message is pushed
                // anyway.
                _client.WaitForConnection(TimeSpan.FromSeconds(2));
            }
            _client.PushMessage(new WebShotMessage { RenderJob = job, Command = WebShotMessage.Commands.RequestJob });
        }

        /// <summary>
        /// Sends a close request to teh server
        /// </summary>
        public void Stop()
        {
            // A close request is only sent over a live connection; otherwise nothing happens.
            if (!_client.IsConnected) return;
            _client.PushMessage(new WebShotMessage { Command = WebShotMessage.Commands.Close });
        }

        /// <summary>
        /// Starts the server process
        /// </summary>
        public void Start()
        {
            try
            {
                // The process is launched before the health check connects, so the check has a
                // server to watch.
                StartProzess();
                if (!_check.IsClientConnected())
                {
                    _check.ConnectClient();
                }
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }

        /// <summary>
        /// kills other processes and starts a new one
        /// </summary>
        private void StartProzess()
        {
            try
            {
                // Older server processes are killed first so only one instance owns the pipe name.
                SystemCommands.KillMyOldProcesses(@"dalvilio.webshot", -1, true);
                ProcessStartInfo startInfo = new ProcessStartInfo(@"dalvilio.webshot.exe")
                {
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden
                };
                // Only the handle is released; the started process runs on.
                Process.Start(startInfo)?.Dispose();
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }

        /// <summary>
        /// Triggers when a server message is pushed
        /// </summary>
        /// <param name="connection">the server connection</param>
        /// <param name="message">The WebShotMessage</param>
        private void WebShotClientMessage(NamedPipeConnection<WebShotMessage, WebShotMessage> connection, WebShotMessage message)
        {
            switch (message.Command)
            {
                // An echoed RequestJob is accepted and ignored.
                case WebShotMessage.Commands.RequestJob:
                    break;
                case WebShotMessage.Commands.JobComplete:
                    OnWebShotComplete(message.RenderJob);
                    break;
                // Any other command throws on the pipe's message thread, which the Error handler
                // logs.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
