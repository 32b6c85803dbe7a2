/*
 * Runs a TCP listener whose lifetime is tied to a cancellation token source: Start makes a new
 * source, starts the listener with the stored backlog, reads back the bound port and passes the
 * token to Serve, while Stop cancels that token and stops the listener. ConnectionContext wraps
 * one client, which may hold a plain TcpClient, a TcpSocket, or both. Its state properties prefer
 * the TcpSocket and fall back to the TcpClient. The public NetworkStream and Reader fields are the
 * pair currently in use: ConfigureCurrentSocket builds them from the TcpClient, and
 * SwitchToGameSocket replaces them with the TcpSocket's own pair. Disposing the server stops it,
 * then disposes and forgets every tracked context.
 */
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace Ixtarex.Engine.LocalAnubis
{
    /// <summary>
    /// Base for the TCP game servers. It holds the session, the listener and every tracked
    /// connection. Start listens on Host and Port and serves each connection, one JSON object a
    /// line each way.
    /// </summary>
    public partial class BaseServer : IDisposable
    {
        private Session session;
        private TcpListener listener;
        /// <summary>
        /// Poll timeouts in microseconds, so each is one millisecond.
        /// </summary>
        private const int PollWriteMicroseconds = 1000;
        private const int PollReadMicroseconds = 1000;
        /// <summary>
        /// Replaced by each Start, cancelled by Stop and disposed by Dispose(bool).
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        private string serverName;
        private LogCategory category;
        /// <summary>
        /// Passed to Listener.Start as the length of the pending-connection queue.
        /// </summary>
        private int backlog;
        protected readonly string Nonce;
        /// <summary>
        /// Dispose(bool) disposes every context in this list and then clears it.
        /// </summary>
        protected List<BaseServer.ConnectionContext> connectionContexts;
        /// <summary>
        /// Makes a second Dispose(bool) call do nothing.
        /// </summary>
        private bool disposedValue;

        public IPAddress Host
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        /// <summary>
        /// Private set because Start overwrites it with the port the listener actually bound.
        /// </summary>
        public int Port
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            private set;
        }
        public string PublicHost
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        public int PublicPort
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        protected Session Session
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.session;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.session = value;
            }
        }
        protected TcpListener Listener
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.listener;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.listener = value;
            }
        }
        protected virtual string ServerName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.serverName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.serverName = value;
            }
        }
        protected LogCategory Category
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.category;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.category = value;
            }
        }
        /// <summary>
        /// Fixed at 100 ms by the constructor and read-only afterwards.
        /// </summary>
        public TimeSpan UpdateServerInterval
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        /// <summary>
        /// Set to true before Serve is called, so Serve already sees the server as started; Stop
        /// sets it back to false.
        /// </summary>
        public bool Started
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            private set;
        }

        /// <summary>
        /// No listener is created here, so Listener stays null until the first Start; Stop checks
        /// for that.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BaseServer(Session session, IPAddress host, int port, int backlog)
        {
            this.Session = session;
            this.Host = host;
            this.Port = port;
            this.backlog = backlog;
            this.connectionContexts = new List<BaseServer.ConnectionContext>();
            this.UpdateServerInterval = TimeSpan.FromMilliseconds(100);
        }

        /// <summary>
        /// Each Start creates a new token source, so a Stop followed by a Start hands out a fresh,
        /// uncancelled token. Port 0 takes a free port, which Port then tells.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Start()
        {
            this.cancellationTokenSource = new CancellationTokenSource();
            this.Listener = new TcpListener(this.Host, this.Port);
            this.Listener.Start(this.backlog);
            // This must follow Listener.Start, because LocalEndpoint reports the OS-chosen port
            // only after binding.
            this.Port = ((IPEndPoint)this.Listener.LocalEndpoint).Port;
            this.Started = true;
            // Serve gets the token from this Start, and the next Stop cancels it.
            this.Serve(this.cancellationTokenSource.Token);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Stop()
        {
            if (this.cancellationTokenSource != null)
            {
                this.cancellationTokenSource.Cancel();
            }
            if (this.Listener != null)
            {
                this.Listener.Stop();
            }
            this.Started = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Update()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this.Stop();
                    if (this.cancellationTokenSource != null)
                    {
                        this.cancellationTokenSource.Dispose();
                    }
                    foreach (BaseServer.ConnectionContext connectionContext in this.connectionContexts)
                    {
                        connectionContext.Dispose();
                    }
                    this.connectionContexts.Clear();
                }
                this.disposedValue = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public partial class ConnectionContext : IDisposable
        {
            /// <summary>
            /// Callback type for actions that run once after a send; it receives the context that
            /// posted them.
            /// </summary>
            public delegate void AfterSendActionDelegate(BaseServer.ConnectionContext connectionContext);
            private TcpClient _anubisSocket;
            private TcpSocket gameSocket;
            /// <summary>
            /// NetworkStream and Reader always refer to whichever socket is currently used for
            /// reading and writing. ConfigureCurrentSocket and SwitchToGameSocket reassign them.
            /// </summary>
            public NetworkStream NetworkStream;
            public StreamReader Reader;
            private bool disposedValue;
            private Room _room;
            private RoomUser _loginInfo;
            private string _clientId;
            private GameConfig _gameConfig;
            /// <summary>
            /// Multicast chain. PostAfterSend adds to it and InvokeAfterSendAction empties it.
            /// </summary>
            public ConnectionContext.AfterSendActionDelegate AfterSendAction;
            /// <summary>
            /// Both constructors set this to two seconds.
            /// </summary>
            private TimeSpan DetectDisconnectTimeout;
            private DateTime failedAttempt;
            public TcpClient AnubisSocket
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return this._anubisSocket;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set
                {
                    this._anubisSocket = value;
                }
            }
            public TcpSocket GameSocket
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return this.gameSocket;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set
                {
                    this.gameSocket = value;
                }
            }
            /// <summary>
            /// The game socket wins only while it is connected. Otherwise the TcpClient's socket is
            /// returned, even if it is disconnected. With neither socket present, the result is
            /// null.
            /// </summary>
            public Socket CurrentSocket
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    Socket result;
                    if (this.GameSocket != null && this.GameSocket.IsConnected)
                    {
                        result = this.GameSocket.Socket;
                    }
                    else
                    {
                        if (this.AnubisSocket != null)
                        {
                            result = this.AnubisSocket.Client;
                        }
                        else
                        {
                            result = null;
                        }
                    }
                    return result;
                }
            }
            public bool GameConnected
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return this.GameSocket != null && this.GameSocket.IsConnected;
                }
            }
            /// <summary>
            /// Unlike CurrentSocket, this prefers GameSocket whenever it exists, connected or not.
            /// Connected and Closed follow the same rule.
            /// </summary>
            public EndPoint RemoteEndPoint
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    EndPoint result;
                    if (this.GameSocket != null)
                    {
                        result = this.GameSocket.RemoteEndPoint;
                    }
                    else
                    {
                        if (this.AnubisSocket != null)
                        {
                            result = this.AnubisSocket.Client.RemoteEndPoint;
                        }
                        else
                        {
                            result = null;
                        }
                    }
                    return result;
                }
            }
            public bool Connected
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    bool result;
                    if (this.GameSocket != null)
                    {
                        result = this.GameSocket.IsConnected;
                    }
                    else
                    {
                        result = (this.AnubisSocket != null && this.AnubisSocket.Connected);
                    }
                    return result;
                }
            }
            /// <summary>
            /// With no game socket, a missing or disconnected TcpClient counts as closed, so a
            /// context built without a socket is both not Connected and Closed.
            /// </summary>
            public bool Closed
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    bool result;
                    if (this.GameSocket != null)
                    {
                        result = this.GameSocket.Closed;
                    }
                    else
                    {
                        result = (this.AnubisSocket == null || !this.AnubisSocket.Connected);
                    }
                    return result;
                }
            }
            /// <summary>
            /// Write-only. Setting it also overwrites ClientId with the room's Moderator, and a
            /// null room throws NullReferenceException.
            /// </summary>
            public Room Room
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    this._room = value;
                    this.ClientId = value.Moderator;
                }
            }
            /// <summary>
            /// The setter also copies value.Id into ClientId, so a null value throws.
            /// </summary>
            public RoomUser LoginInfo
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return this._loginInfo;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set
                {
                    this._loginInfo = value;
                    this.ClientId = value.Id;
                }
            }
            public string ClientId
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return this._clientId;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set
                {
                    this._clientId = value;
                }
            }
            public string ServerName
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set;
            }
            /// <summary>
            /// Reads the same backing field as LoginInfo.
            /// </summary>
            public RoomUser RoomUser
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return this._loginInfo;
                }
            }
            public GameConfig GameConfig
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    this._gameConfig = value;
                }
            }

            /// <summary>
            /// The stream and reader are not created here; ConfigureCurrentSocket must be called
            /// first.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public ConnectionContext(TcpClient socket, string serverName = null)
            {
                this.DetectDisconnectTimeout = TimeSpan.FromSeconds(2.0);
                this.failedAttempt = default(DateTime);
                this.AnubisSocket = socket;
                this.ServerName = serverName;
            }
            /// <summary>
            /// Both sockets stay null, so Connected is false, Closed is true and CurrentSocket is
            /// null.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public ConnectionContext(string serverName = null)
            {
                this.DetectDisconnectTimeout = TimeSpan.FromSeconds(2.0);
                this.failedAttempt = default(DateTime);
                this.ServerName = serverName;
            }
            /// <summary>
            /// ClientId is set twice: first from Id by the LoginInfo setter, then from id on the
            /// following lines, so id wins. It also changes the caller's DisplayName and forces
            /// ServerName to "GAL", replacing the constructor's value.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Login(RoomUser loginInfo)
            {
                this.LoginInfo = loginInfo;
                loginInfo.DisplayName = loginInfo.id;
                this.ClientId = loginInfo.id;
                this.ServerName = "GAL";
            }
            /// <summary>
            /// The Room setter replaces ClientId with the moderator, so calling this after Login
            /// discards the login id.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetContext(Room room, GameConfig gameconfig)
            {
                this.Room = room;
                this.GameConfig = gameconfig;
            }
            /// <summary>
            /// A new UTF-8 reader is made over the TcpClient's stream on each call. When both
            /// sockets exist, the fields point at the TcpClient, while the game socket prepares its
            /// own pair for SwitchToGameSocket.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void ConfigureCurrentSocket()
            {
                if (this.AnubisSocket != null)
                {
                    this.NetworkStream = this.AnubisSocket.GetStream();
                    this.Reader = new StreamReader(this.NetworkStream, Encoding.UTF8);
                }
                if (this.GameSocket != null)
                {
                    this.GameSocket.ConfigureCurrentSocket();
                }
            }
            /// <summary>
            /// Uses +=, so several posts before one invoke all run, in the order they were added.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void PostAfterSend(ConnectionContext.AfterSendActionDelegate action)
            {
                this.AfterSendAction += action;
            }
            /// <summary>
            /// The chain runs with this context and is then cleared, so each posted action runs
            /// once. If an action throws, the exception propagates before the clear and the chain
            /// is kept.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void InvokeAfterSendAction()
            {
                if (this.AfterSendAction != null)
                {
                    this.AfterSendAction(this);
                    this.AfterSendAction = null;
                }
            }
            /// <summary>
            /// Requires GameSocket to be non-null; otherwise this throws NullReferenceException.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SwitchToGameSocket()
            {
                this.NetworkStream = this.GameSocket.NetworkStream;
                this.Reader = this.GameSocket.Reader;
            }
            /// <summary>
            /// Closes only one socket: the game socket if it is connected, otherwise the TcpClient.
            /// It then disposes the stream and reader and nulls all four references, leaving
            /// Connected false and Closed true.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Reset()
            {
                if (this.GameSocket != null && this.GameSocket.IsConnected)
                {
                    this.GameSocket.Close();
                }
                else if (this.AnubisSocket != null)
                {
                    this.AnubisSocket.Close();
                }
                if (this.NetworkStream != null)
                {
                    this.NetworkStream.Dispose();
                }
                if (this.Reader != null)
                {
                    this.Reader.Dispose();
                }
                this._anubisSocket = null;
                this.gameSocket = null;
                this.NetworkStream = null;
                this.Reader = null;
            }
            /// <summary>
            /// Makes the same socket choice as Reset but keeps the references and streams, so
            /// Connected and Closed afterwards reflect the socket's own state.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void CloseSocket()
            {
                if (this.GameSocket != null && this.GameSocket.IsConnected)
                {
                    this.GameSocket.Close();
                }
                else if (this.AnubisSocket != null)
                {
                    this.AnubisSocket.Close();
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            protected virtual void Dispose(bool disposing)
            {
                if (!this.disposedValue)
                {
                    if (disposing)
                    {
                        if (this.NetworkStream != null)
                        {
                            this.NetworkStream.Dispose();
                        }
                        if (this.Reader != null)
                        {
                            this.Reader.Dispose();
                        }
                        this.Reset();
                    }
                    this.disposedValue = true;
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Dispose()
            {
                this.Dispose(true);
            }
        }
    }
}
