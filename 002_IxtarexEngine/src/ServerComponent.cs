using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using Ixtarex.OnlinePlatform;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Logs;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
    // A standalone server
    [Component("Network/Server", false)]
    public class ServerComponent : Component, IEnetSocketOwner, Connection.IControlMessagePostProcessor, IFastAccess
    {
        public event EventHandler<Connection.DataReceivedEventArgs> DataReceived;
        public int NetworkUpdateIntervalDuringLoadingMS { set { } }

        /// <summary>
        /// Field-like events stay null while no handler is attached, so raising any of these events
        /// needs a null check or ?.Invoke.
        /// </summary>
        public event EventHandler<Connection> ConnectionOpened;
        public event EventHandler<Connection> ConnectionClosed;
        public event EventHandler<Connection> ClosingConnection;
        public event EventHandler<Connection> PausingServer;
        public event EventHandler<Connection> ResumingServer;

        private int networkUpdateIntervalDuringLoadingMS;

        public Connections Connections;
        private bool threadedNetwork;
        public bool ThreadedNetwork { set { } }
        private EnetSocket enetSocket;
        public EnetSocket EnetSocket
        {
            get { return enetSocket; }
            set { enetSocket = value; }
        }

        private bool isPaused = false;

        private void EnetSocket_SocketDisposing()
        {
        }

        public bool IsConnected { get; }

        public bool IsPaused { get; private set; }

        public int EmptyConnectionsGracePeriodInSeconds { get; }
        public int ConnectedClientCount { get; }

        public string ServerType { set { } }

        public bool SimulateDisconnectionState { set { } }

        public int SimulateDisconnectionTimeout { set { } }

        public int KeepAliveRecurrentDelay { get; }
        public int KeepAliveRecurrentDelayMilliseconds { set { } }

        public int KeepAliveRecurrentDelayMillisecondsEditor { set { } }

        public int WarnUponPingRetryCount { set { } }

        public int KeepAliveMaxRetries;

        public bool KeepAliveIgnoreTimeout { set { } }

        public int KeepAliveSlowFrameThresholdMilliseconds;

        private int updateLobbyDelayMilliseconds;

        public int UpdateLobbyDelayMilliseconds { set { } }

        public int DisconnectionDetectedTimeout { set { } }
        public TimeSpan RoomPoolingDelay { set { } }

        public Room Room { set { } }

        private CancellationTokenSource destroyEmptyWorldCancellationTokenSource;

        /// <summary>
        /// Starts as null rather than an empty list, so anything that reads it must allow for null
        /// until a list is assigned.
        /// </summary>
        private List<LocalAnubis.Lobby> lobbies = null;
        protected List<ISocket> pendingSockets;

        private string serverType;
        private bool simulateDisconnectionState = false;
        private int simulateDisconnectionTimeout;
        private DateTime SimulateDisconnectionStartTime;
        private int keepAliveRecurrentDelayMilliseconds;
        private int keepAliveRecurrentDelayMillisecondsEditor;
        private int warnUponPingRetryCount;
        private bool keepAliveIgnoreTimeout;
        private int disconnectionDetectedTimeout;
        private TimeSpan roomPoolingDelay;
        private Room room;

        protected SharedTask destroyEmptyWorldAfterDelayTask;
        private SharedTask pollForDisconnection;

        public ServerComponent()
        {
        }

        public void CreateEnetSocket()
        {
        }

        public void DestroyEnetSocket()
        {
        }

        public void StartEnetSocket()
        {
        }

        private void Connection_DataReceived(object sender, Connection.DataReceivedEventArgs e)
        {
        }

        public override void OnActivate()
        {
        }

        public override void OnDeactivate()
        {
        }

        protected override void OnCreate()
        {
        }


        private void World_ExceptionOccured(object sender, World.ExceptionOccuredArgs e)
        {
        }

        /// <summary>
        /// The lobby is passed by ref, so any assignment to the parameter replaces the caller's
        /// variable, not just a local copy.
        /// </summary>
        protected void PopLobby(ref LocalAnubis.Lobby lobby)
        {
        }

        private void UpdateLobbies()
        {
        }

        public override void OnUpdate()
        {
        }

        public void UpdateNetwork()
        {
        }


        protected override void OnDestroy()
        {
        }

        public virtual void OnConnectionError(Connection connection, Exception e)
        {
        }

        public event EventHandler<Connection> ConnectionAdded;

        protected virtual void OnConnectionAdded(Connection connection)
        {
        }

        protected virtual void OnReconnection(Connection connection)
        {
        }

        public void AddClient(Credential fedId, Credential credential, ITcpSocket socket)
        {
        }

        protected virtual void OnEmptyConnections()
        {
        }

        protected void AddConnection(Connection connection)
        {
        }

        protected void RemoveConnection(Connection connection)
        {
        }

        protected virtual void OnConnectionOpened(Connection connection)
        {
        }

        protected virtual void OnConnectionClosed(Connection connection)
        {
        }

        protected virtual void OnResumingConnection(Connection connection)
        {
        }

        protected virtual void OnClosingConnection(Connection connection)
        {
        }

        protected virtual void OnPausingConnection(Connection connection)
        {
        }

        private void Connection_StateChanged(object connectionObj, Connection.ConnectionState previousState, Connection.ConnectionState newState)
        {
        }

        private void PollRoomDisconnection()
        {
        }

        /// <summary>
        /// After a connection's CloseConnection request has been answered, the connection leaves the server.
        /// </summary>
        public Task PostProcessControlMessage(Connection connection, Connection.ControlMessageData request, CancellationToken ct)
        {
            if (request.Action == Connection.RequestName.CloseConnection.ToString())
                RemoveConnection(connection);
            return Task.CompletedTask;
        }

        /// <summary>
        /// This is an explicit interface implementation. It can only be called through an
        /// IFastAccess reference, not through a ServerComponent variable, and subclasses cannot
        /// override it.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        /// <summary>
        /// Static, so every ServerComponent instance shares this one map. It stays null until
        /// something assigns it.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
