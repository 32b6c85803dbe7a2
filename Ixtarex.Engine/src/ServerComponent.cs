/*
 * Runs a standalone game server as a world component. On activation it registers its world under
 * the program's slot, starts the server manager and, when a local lobby host is given, the local
 * lobby. Each update retries the lobby start, registers a room with the matchmaker once a session
 * and a listening port exist, and then updates every connection and the UDP socket. Clients enter
 * through AddClient, and each connection's state changes come back here: opening raises
 * ConnectionOpened, and closing goes through RemoveConnection. Destruction and UnloadScene release
 * the slot, the lobby, the connections and the socket in that order.
 */
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.OnlinePlatform;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Logs;
using Newtonsoft.Json.Linq;
using Lobby = Ixtarex.Engine.LocalAnubis.Lobby;
using Geolocalization = Ixtarex.OnlinePlatform.StandardProfile.Geolocation;

namespace Ixtarex.Engine
{
    // A standalone server
    [Component("Network/Server", false)]
    public class ServerComponent : Component, IEnetSocketOwner, Connection.IControlMessagePostProcessor, IFastAccess
    {
        public event EventHandler<Connection.DataReceivedEventArgs> DataReceived;
        public int NetworkUpdateIntervalDuringLoadingMS { set { } }

        public event EventHandler<Connection> ConnectionOpened;
        public event EventHandler<Connection> ConnectionClosed;
        public event EventHandler<Connection> ClosingConnection;
        public event EventHandler<Connection> PausingServer;
        public event EventHandler<Connection> ResumingServer;

        private int networkUpdateIntervalDuringLoadingMS;

        /// <summary>
        /// Built in OnCreate; OnUpdate, OnDestroy and the connection handlers all enumerate or
        /// change it, so they rely on OnCreate having run first.
        /// </summary>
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

        /// <summary>
        /// True while at least one client's connection is open.
        /// </summary>
        public bool IsConnected { get { return ConnectedClientCount > 0; } }

        public bool IsPaused { get; private set; }

        public int EmptyConnectionsGracePeriodInSeconds { get; }
        /// <summary>
        /// Reads the opened-connection count of the collection and gives 0 before OnCreate has
        /// built it, so IsConnected is false then.
        /// </summary>
        public int ConnectedClientCount { get { return Connections != null ? Connections.OpenedConnectionCount : 0; } }

        public string ServerType { set { serverType = value; } }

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

        protected Geolocalization Geolocalization { get; private set; }

        public Room Room { set { room = value; } }

        private CancellationTokenSource destroyEmptyWorldCancellationTokenSource;

        private List<Lobby> lobbies = null;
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

        /// <summary>
        /// Builds the socket only when none exists, so repeated calls keep the current one;
        /// threadedNetwork is passed to the constructor.
        /// </summary>
        public void CreateEnetSocket()
        {
            if (enetSocket == null)
                EnetSocket = new EnetSocket(threadedNetwork);
        }

        /// <summary>
        /// Closes before disposing, then clears the field so a later CreateEnetSocket builds a
        /// fresh socket; does nothing when there is no socket.
        /// </summary>
        public void DestroyEnetSocket()
        {
            if (enetSocket == null)
                return;
            enetSocket.Close();
            enetSocket.Dispose();
            EnetSocket = null;
        }

        public void StartEnetSocket()
        {
            // The UDP host listens on the port the program was given for it (GSPort), else on a
            // free one.
            CreateEnetSocket();
            // A socket that is already serving is not restarted, so calling this twice keeps the
            // first port.
            if (!enetSocket.IsServer)
                enetSocket.StartServer(GameApplication.Instance?.Args?.GSPort ?? 0);
        }

        /// <summary>
        /// Forwards each connection's data to DataReceived subscribers, keeping the connection as
        /// the sender.
        /// </summary>
        private void Connection_DataReceived(object sender, Connection.DataReceivedEventArgs e)
        {
            DataReceived?.Invoke(sender, e);
        }

        public override void OnActivate()
        {
            // The server of this world takes the clients of its slot (the one the program was
            // started with) and listens for them.
            slotWorld = World;
            ServerManager.RegisterSlotInfo(GameApplication.Instance?.Args?.Slot, slotWorld);
            ServerManager.StartServer();
            // If no session is open yet, this returns early; OnUpdate calls it again every frame
            // until it succeeds.
            UpdateLobbies();
        }

        /// <summary>
        /// The world whose slot this server registered (the component may have left it by the time
        /// it is destroyed).
        /// </summary>
        private World slotWorld;

        public override void OnDeactivate()
        {
            // Uses the stored slotWorld instead of World, because the component may no longer be
            // in the world it registered.
            ServerManager.RemoveSlotInfo(slotWorld);
        }

        protected override void OnCreate()
        {
            // Must exist before the first update, since UpdateNetwork enumerates it
            // unconditionally.
            Connections = new Connections();
        }


        private void World_ExceptionOccurred(object sender, World.ExceptionOccurredArgs e)
        {
        }

        protected void PopLobby(ref Lobby lobby)
        {
        }

        private void UpdateLobbies()
        {
            // A server started with a local lobby host (LocalAnubisHost) runs the local lobby
            // beside it, with the program's session once its login opened it.
            if (lobbies != null || GameApplication.Instance?.Args?.LocalAnubisHost == null || IxtarexOnline.CurrentSession.Session == null)
                return;
            // The lobby manager takes the session before Start, so it starts with the session that
            // is already open.
            LocalAnubisManager.Session = IxtarexOnline.CurrentSession.Session;
            LocalAnubisManager.Start();
            // A non-null list marks the lobby as started: it stops later calls from starting it
            // again and tells OnDestroy to stop the manager.
            lobbies = new List<LocalAnubis.Lobby> { LocalAnubisManager.Lobby };
        }

        public override void OnUpdate()
        {
            UpdateLobbies();
            // Needs a server type, an open session and a port above 0. registeringRoom is never
            // cleared, so at most one registration is attempted, whether or not it succeeds.
            if (serverType != null && !registeringRoom && IxtarexOnline.CurrentSession.Session != null && ServerManager.Port > 0)
                RegisterRoom(IxtarexOnline.CurrentSession.Session);
            UpdateNetwork();
        }

        private bool registeringRoom;

        /// <summary>
        /// A server of a type registers its room with the matchmaker, with the port it listens on, once the
        /// program's session is open: the clients that automatch to that type find it there.
        /// </summary>
        private async void RegisterRoom(Session session)
        {
            // Set before the await, so frames that run while CreateRoom is pending do not start a
            // second registration.
            registeringRoom = true;
            try
            {
                // Stores the result through the Room setter into room, which the log line reads
                // next. In this async void method, a failure is caught and logged below instead of
                // being thrown to the caller.
                Room = await session.GetService<MatchmakerService>().CreateRoom(serverType, null, ServerManager.Port);
                Log.Info("Server: its room " + room.Id + " is registered (" + serverType + ")");
            }
            catch (Exception e)
            {
                Log.Error("Server: its room was not registered: " + e.Message, exception: e);
            }
        }

        public void UpdateNetwork()
        {
            foreach (var connection in Connections)
                connection.Update();
            // The socket updates after the connections, and is skipped when it was never created.
            enetSocket?.Update();
        }


        protected override void OnDestroy()
        {
            ServerManager.RemoveSlotInfo(slotWorld);
            if (lobbies != null)
            {
                // The lobby is stopped only when UpdateLobbies started it, and the list is cleared
                // so a later update may start it again.
                LocalAnubisManager.Stop();
                lobbies = null;
            }
            // Each removal raises ClosingConnection, closes the connection and raises
            // ConnectionClosed; OnEmptyConnections runs after the last one.
            foreach (var connection in Connections)
                RemoveConnection(connection);
            DestroyEnetSocket();
        }

        /// <summary>
        /// Releases the whole server before its world is destroyed: its slot, its local lobby, its
        /// connections and its socket, as its destruction does.
        /// </summary>
        public void UnloadScene()
        {
            // Runs the same release steps as destruction, so the socket and connections are gone
            // before the world is torn down.
            OnDestroy();
        }

        public virtual void OnConnectionError(Connection connection, Exception e)
        {
            Log.Error("Connection " + connection.RemoteEndPoint + " failed: " + e.Message, exception: e);
            connection.CloseOnError(e);
        }

        public event EventHandler<Connection> ConnectionAdded;

        protected virtual void OnConnectionAdded(Connection connection)
        {
            ConnectionAdded?.Invoke(this, connection);
        }

        protected virtual void OnReconnection(Connection connection)
        {
        }

        public void AddClient(Credential fedId, Credential credential, ITcpSocket socket)
        {
            // A client's connection opens once its handshake passed the version check.
            var connection = new Connection(this, socket, null, credential, fedId, serverType, this);
            // The handshake handler is registered before the connection joins the collection, so
            // it is in place for the client's first request.
            connection.RegisterControlMessageDelegate(Connection.RequestName.Handshake, Handshake);
            connection.StateChanged += Connection_StateChanged;
            connection.DataReceived += Connection_DataReceived;
            // The lambda captures the connection, so OnConnectionError gets it whatever the
            // event's sender is.
            connection.ConnectionFailed += (sender, e) => OnConnectionError(connection, e);
            // The connection is added and announced here; ConnectionOpened fires only later, when
            // its state becomes Opened.
            AddConnection(connection);
        }

        /// <summary>
        /// A client newer than this server is refused: it may speak what the server does not.
        /// </summary>
        private Task<bool> Handshake(Connection connection, JObject args, JObject reply, CancellationToken ct)
        {
            var clientVersion = new GameVersion((string)args["version"]);
            var serverVersion = new GameVersion(GameApplication.Instance?.Version);
            // The reply gets the server's version before the check, so it is already filled when a
            // client is refused.
            reply["version"] = serverVersion.FullVersion;
            // A positive comparison, with the client at a higher version than the server, refuses
            // the client; equal or lower versions pass and the handshake returns true.
            if (clientVersion.CompareTo(serverVersion) > 0)
                throw new ClientGameVersionIsGreaterThanServerGameVersionException(
                    "The client's version " + clientVersion + " is greater than the server's version " + serverVersion + ".", clientVersion, serverVersion);
            return Task.FromResult(true);
        }

        protected virtual void OnEmptyConnections()
        {
            Log.Info("The server has no client left.");
        }

        protected void AddConnection(Connection connection)
        {
            // Added before the event is raised, so ConnectionAdded handlers already find the
            // connection in Connections.
            Connections.Add(connection);
            OnConnectionAdded(connection);
        }

        protected void RemoveConnection(Connection connection)
        {
            // Guards against a second removal of the same connection, from a Closed state change,
            // an answered CloseConnection request or OnDestroy; the later calls return here.
            if (!Connections.Contains(connection))
                return;
            // Removed before Close: if closing reports the Closed state, the re-entered call finds
            // the connection gone and stops at the guard.
            Connections.Remove(connection);
            OnClosingConnection(connection);
            connection.Close();
            OnConnectionClosed(connection);
            // Counts every connection still in the collection, opened or not, so the hook runs
            // only when none is left at all.
            if (Connections.Count == 0)
                OnEmptyConnections();
        }

        protected virtual void OnConnectionOpened(Connection connection)
        {
            Log.Info("Server: the client at " + connection.RemoteEndPoint + " is connected");
            ConnectionOpened?.Invoke(this, connection);
        }

        protected virtual void OnConnectionClosed(Connection connection)
        {
            Log.Info("Server: a client left");
            ConnectionClosed?.Invoke(this, connection);
        }

        protected virtual void OnResumingConnection(Connection connection)
        {
        }

        protected virtual void OnClosingConnection(Connection connection)
        {
            ClosingConnection?.Invoke(this, connection);
        }

        protected virtual void OnPausingConnection(Connection connection)
        {
        }

        private void Connection_StateChanged(object connectionObj, Connection.ConnectionState previousState, Connection.ConnectionState newState)
        {
            var connection = (Connection)connectionObj;
            // Only Opened and Closed are handled; every other state change is ignored here.
            if (newState == Connection.ConnectionState.Opened)
                OnConnectionOpened(connection);
            else if (newState == Connection.ConnectionState.Closed)
                RemoveConnection(connection);
        }

        private void PollRoomDisconnection()
        {
        }

        /// <summary>
        /// After a connection's CloseConnection request has been answered, the connection leaves the server.
        /// </summary>
        public Task PostProcessControlMessage(Connection connection, Connection.ControlMessageData request, CancellationToken ct)
        {
            // Compares the request's action string with the enum member's name; other control
            // messages complete without side effects.
            if (request.Action == Connection.RequestName.CloseConnection.ToString())
                RemoveConnection(connection);
            return Task.CompletedTask;
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
