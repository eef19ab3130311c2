// Stand-in for the NamedPipeWrapper library (typed messages over named pipes), which is not served by the
// package registry. Written from its callers (005 HealthCheck, 004 Program/Client, 002 and 009 DataManager):
// [Serializable] messages both ways over System.IO.Pipes, BinaryFormatter, length-prefixed frames in byte
// mode, no WaitForPipeDrain and no PipeSecurity (both throw under Mono).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

namespace NamedPipeWrapper
{
    public delegate void ConnectionEventHandler<TRead, TWrite>(NamedPipeConnection<TRead, TWrite> connection)
        where TRead : class where TWrite : class;

    public delegate void ConnectionMessageEventHandler<TRead, TWrite>(NamedPipeConnection<TRead, TWrite> connection, TRead message)
        where TRead : class where TWrite : class;

    public delegate void PipeExceptionEventHandler(Exception exception);

    /// <summary>One end of an open pipe: reads TRead, writes TWrite.</summary>
    public class NamedPipeConnection<TRead, TWrite> where TRead : class where TWrite : class
    {
        private static int _nextId;
        private readonly PipeStream _stream;
        private readonly object _writeLock = new object();
        private int _closed;

        public int Id { get; }
        public bool IsConnected => _closed == 0 && _stream.IsConnected;

        internal event ConnectionMessageEventHandler<TRead, TWrite> ReceiveMessage;
        internal event ConnectionEventHandler<TRead, TWrite> Disconnected;
        internal event PipeExceptionEventHandler Error;

        internal NamedPipeConnection(PipeStream stream)
        {
            _stream = stream;
            Id = Interlocked.Increment(ref _nextId);
        }

        internal void Open()
        {
            new Thread(ReadLoop) { IsBackground = true, Name = "pipe reader " + Id }.Start();
        }

        private void ReadLoop()
        {
            try
            {
                var header = new byte[4];
                while (_closed == 0)
                {
                    if (!ReadExactly(header)) break;
                    var body = new byte[BitConverter.ToInt32(header, 0)];
                    if (!ReadExactly(body)) break;
                    object message;
                    try
                    {
                        using (var ms = new MemoryStream(body)) message = new BinaryFormatter().Deserialize(ms);
                    }
                    catch (Exception ex)
                    {
                        Error?.Invoke(ex);
                        continue;
                    }
                    ReceiveMessage?.Invoke(this, message as TRead);
                }
            }
            catch (Exception) when (_closed != 0) { }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            // Mono aborts the reader when the program ends; that is no pipe error
            catch (ThreadAbortException) { }
            catch (Exception ex)
            {
                Error?.Invoke(ex);
            }
            Close();
        }

        private bool ReadExactly(byte[] buffer)
        {
            var read = 0;
            while (read < buffer.Length)
            {
                var n = _stream.Read(buffer, read, buffer.Length - read);
                if (n <= 0) return false;
                read += n;
            }
            return true;
        }

        /// <summary>Sends a message; a broken pipe closes the connection.</summary>
        public void PushMessage(TWrite message)
        {
            if (_closed != 0) return;
            byte[] body;
            using (var ms = new MemoryStream())
            {
                new BinaryFormatter().Serialize(ms, message);
                body = ms.ToArray();
            }
            try
            {
                lock (_writeLock)
                {
                    // This stub writes the length prefix in the machine's byte order, unlike the
                    // library, which sends it in network order, so frames from the real library
                    // would be misread here.
                    _stream.Write(BitConverter.GetBytes(body.Length), 0, 4);
                    _stream.Write(body, 0, body.Length);
                    _stream.Flush();
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
                Close();
            }
        }

        public void Close()
        {
            if (Interlocked.Exchange(ref _closed, 1) != 0) return;
            try { _stream.Dispose(); } catch (Exception) { }
            Disconnected?.Invoke(this);
        }
    }

    /// <summary>Pipe server: accepts any number of clients, reads TRead and writes TWrite.</summary>
    public class Server<TRead, TWrite> where TRead : class where TWrite : class
    {
        private readonly string _pipeName;
        private readonly List<NamedPipeConnection<TRead, TWrite>> _connections = new List<NamedPipeConnection<TRead, TWrite>>();
        private volatile bool _running;
        private Thread _listener;
        private volatile NamedPipeServerStream _waiting;

        public event ConnectionEventHandler<TRead, TWrite> ClientConnected;
        public event ConnectionEventHandler<TRead, TWrite> ClientDisconnected;
        public event ConnectionMessageEventHandler<TRead, TWrite> ClientMessage;
        public event PipeExceptionEventHandler Error;

        public Server(string pipeName)
        {
            _pipeName = pipeName;
        }

        public void Start()
        {
            if (_running) return;
            _running = true;
            _listener = new Thread(Listen) { IsBackground = true, Name = "pipe server " + _pipeName };
            _listener.Start();
        }

        private void Listen()
        {
            while (_running)
            {
                NamedPipeServerStream stream = null;
                try
                {
                    // Here each client talks on this one shared pipe name, unlike the library,
                    // which first hands every client a pipe name of its own over this one.
                    stream = new NamedPipeServerStream(_pipeName, PipeDirection.InOut,
                        NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                    _waiting = stream;
                    if (!_running) break;
                    stream.WaitForConnection();
                    _waiting = null;
                    if (!_running)
                    {
                        stream.Dispose();
                        break;
                    }
                    var connection = new NamedPipeConnection<TRead, TWrite>(stream);
                    connection.ReceiveMessage += (c, m) => ClientMessage?.Invoke(c, m);
                    connection.Error += e => Error?.Invoke(e);
                    connection.Disconnected += c =>
                    {
                        lock (_connections) _connections.Remove(c);
                        ClientDisconnected?.Invoke(c);
                    };
                    lock (_connections) _connections.Add(connection);
                    ClientConnected?.Invoke(connection);
                    connection.Open();
                }
                // Mono aborts the listener when the program ends; that is no pipe error
                catch (ThreadAbortException) { }
                catch (Exception ex)
                {
                    stream?.Dispose();
                    if (!_running) break;
                    Thread.Sleep(500);
                    Error?.Invoke(ex);
                    // goes on listening unless the handler restarted the server with a new listener
                    if (_listener != Thread.CurrentThread) break;
                }
            }
        }

        /// <summary>Sends the message to every connected client.</summary>
        public void PushMessage(TWrite message)
        {
            NamedPipeConnection<TRead, TWrite>[] all;
            lock (_connections) all = _connections.ToArray();
            foreach (var connection in all) connection.PushMessage(message);
        }

        public void Stop()
        {
            if (!_running) return;
            _running = false;
            // wakes the listener out of WaitForConnection
            try
            {
                using (var wake = new NamedPipeClientStream(".", _pipeName, PipeDirection.InOut)) wake.Connect(500);
            }
            catch (Exception) { }
            try { _waiting?.Dispose(); } catch (Exception) { }
            NamedPipeConnection<TRead, TWrite>[] all;
            lock (_connections) all = _connections.ToArray();
            foreach (var connection in all) connection.Close();
            if (_listener != null && _listener != Thread.CurrentThread) _listener.Join(2000);
        }
    }

    /// <summary>Pipe server sending and receiving one message type.</summary>
    public class NamedPipeServer<T> : Server<T, T> where T : class
    {
        public NamedPipeServer(string pipeName) : base(pipeName) { }
    }

    /// <summary>Pipe client: reads TRead and writes TWrite; keeps reconnecting to the server unless started with false.</summary>
    public class NamedPipeClient<TRead, TWrite> where TRead : class where TWrite : class
    {
        private readonly string _pipeName;
        private readonly ManualResetEvent _connectedEvent = new ManualResetEvent(false);
        private volatile NamedPipeConnection<TRead, TWrite> _connection;
        private volatile bool _running;
        private volatile bool _autoReconnect = true;
        private Thread _worker;

        public event ConnectionEventHandler<TRead, TWrite> Connected;
        public event ConnectionEventHandler<TRead, TWrite> Disconnected;
        public event ConnectionMessageEventHandler<TRead, TWrite> ServerMessage;
        public event PipeExceptionEventHandler Error;

        public bool IsConnected => _connection != null && _connection.IsConnected;

        public NamedPipeClient(string pipeName)
        {
            _pipeName = pipeName;
        }

        public void Start() => Start(true);

        /// <summary>Connects in the background; with autoReconnect it connects again after each loss of the server.</summary>
        public void Start(bool autoReconnect)
        {
            _autoReconnect = autoReconnect;
            lock (_connectedEvent)
            {
                _running = true;
                if (_worker != null && _worker.IsAlive) return;
                _worker = new Thread(Run) { IsBackground = true, Name = "pipe client " + _pipeName };
                _worker.Start();
            }
        }

        private void Run()
        {
            while (_running)
            {
                var stream = new NamedPipeClientStream(".", _pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
                try
                {
                    stream.Connect(250);
                }
                catch (Exception)
                {
                    stream.Dispose();
                    Thread.Sleep(100);
                    continue;
                }
                if (!_running)
                {
                    stream.Dispose();
                    break;
                }
                var closed = new ManualResetEvent(false);
                var connection = new NamedPipeConnection<TRead, TWrite>(stream);
                connection.ReceiveMessage += (c, m) => ServerMessage?.Invoke(c, m);
                connection.Error += e => Error?.Invoke(e);
                connection.Disconnected += c =>
                {
                    _connectedEvent.Reset();
                    closed.Set();
                    Disconnected?.Invoke(c);
                };
                _connection = connection;
                _connectedEvent.Set();
                Connected?.Invoke(connection);
                connection.Open();
                closed.WaitOne();
                if (!_autoReconnect) break;
            }
            _running = false;
        }

        public bool WaitForConnection(TimeSpan timeout) => _connectedEvent.WaitOne(timeout);

        public void PushMessage(TWrite message) => _connection?.PushMessage(message);

        public void Stop()
        {
            _running = false;
            _connection?.Close();
        }
    }

    /// <summary>Pipe client sending and receiving one message type.</summary>
    public class NamedPipeClient<T> : NamedPipeClient<T, T> where T : class
    {
        public NamedPipeClient(string pipeName) : base(pipeName) { }
    }
}
