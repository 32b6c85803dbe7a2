/*
 * Keeps a world's network client: a list of client links, the one currently in use, and a shared
 * Enet socket. On creation the component makes sure at least one link exists, builds fresh
 * settings for every link from the program's arguments and the player's session, and may connect
 * the first link at once. Each update pumps every link's connection and then the socket, and may
 * start a deferred automatch connection once a session exists. Link connect, disconnect and
 * failure events are posted to the world's context before the component updates its current link
 * and raises its own events, while received data is forwarded at once. Destruction disconnects the
 * open links, then closes and disposes the socket.
 */
namespace Ixtarex.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Ixtarex.Aspects;
    using Ixtarex.OnlinePlatform;
    using Ixtarex.Templates;
    using Ixtarex.Util;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// The component also owns the Enet socket through IEnetSocketOwner, and as a control-message
    /// post-processor it closes a connection that reports a server error.
    /// </summary>
    [Component("Network/Client", false)]
    public class ClientComponent : Component, IEnetSocketOwner, Connection.IControlMessagePostProcessor, IFastAccess
    {
        #region Editor Data

        [Category("Links")]
        public List<ClientLink> Links
        {
            get { return links; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                // The setter needs a non-null list, since it walks it; each link's Owner is
                // pointed at this component so links built elsewhere report here.
                links = value;
                foreach (var link in links)
                    link.Owner = this;
            }
        }
        #endregion

        /// <summary>
        /// Only CreateEnetSocket reads this flag, so changing it after a socket exists has no
        /// effect until that socket is destroyed and a new one is created.
        /// </summary>
        public bool ThreadedNetwork
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                threadedNetwork = value;
            }
        }

        #region Enet related code

        [Browsable(false)]
        public EnetSocket EnetSocket
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return enetSocket;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                enetSocket = value;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void EnetSocket_SocketDisposing()
        {
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void CreateEnetSocket()
        {
            // Repeated calls keep the first socket; a new one is built only after
            // DestroyEnetSocket has cleared the field.
            if (enetSocket == null)
                EnetSocket = new EnetSocket(threadedNetwork);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void StartEnetSocket()
        {
            // Creating first means StartEnetSocket works with or without an earlier
            // CreateEnetSocket call.
            CreateEnetSocket();
            // The IsClient check keeps a second call from starting the client again.
            if (!enetSocket.IsClient)
                enetSocket.StartClient();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void DestroyEnetSocket()
        {
            if (enetSocket == null)
                return;
            // The socket is closed before it is disposed, and the property is cleared afterwards
            // so CreateEnetSocket can build a new one.
            enetSocket.Close();
            enetSocket.Dispose();
            EnetSocket = null;
        }

        [Category("Links")]
        [TemplateIgnore(true)]
        public ClientLink CurrentClientLink
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return currentClientLink;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            protected set
            {
                currentClientLink = value;
                // Every assignment through this setter also updates the static
                // ClientLink.Instance, so the two stay in step; writing the field directly would
                // leave them apart.
                ClientLink.Instance = value;
            }
        }

        #endregion

        public long RTT
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                // -1 marks "no current link", so callers can tell it from a measured round trip of
                // zero.
                return CurrentClientLink != null ? CurrentClientLink.RTT : -1;
            }
        }

        public int ActionPhaseRTT
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                // Unlike RTT, this reports 0 when there is no current link.
                return CurrentClientLink != null ? CurrentClientLink.ActionPhaseRTT : 0;
            }
        }

        [Category("Links")]
        [Browsable(true)]
        public int ActiveConnectionCount
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                // Counts links whose Connection exists and is connected; for three links, one
                // connected, one with no connection and one closed, the result is 1, and a null
                // list gives 0.
                return links == null ? 0 : links.Count(link => link.Connection != null && link.Connection.IsConnected);
            }
        }

        public bool IsConnected
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                // True when any link is connected, not only the current one.
                return ActiveConnectionCount > 0;
            }
        }

        [Category("Servers")]
        [Choice("Server_Names")]
        public string CurrentServerId
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [Category("Servers")]
        [Choice("Server_Names")]
        public string DefaultServerId
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [Category("Servers")]
        [Browsable(true)]
        public bool AutoConnect
        {
            get
            {
                // Read by OnCreate for a direct connection and by OnUpdate for a deferred
                // automatch connection.
                return autoConnect;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                autoConnect = value;
            }
        }

        [Browsable(false)]
        public bool AutoConnected
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                // Set before either automatic ConnectLink call so OnUpdate does not start the same
                // connection again on later frames.
                autoConnected = value;
            }
        }

        [Browsable(true)]
        public AuthenticationComponent Authentication
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                // The world's authentication, else the application's world's (the game's client sits on the
                // game's definition): the client goes online with the player's session.
                return World?.Authentication ?? GameApplication.Instance?.World?.Authentication;
            }
        }

        /// <summary>
        /// Each public event stores its handlers in the matching private delegate field below; the
        /// protected On... methods and link handlers raise them.
        /// </summary>
        public event EventHandler<Connection.DataReceivedEventArgs> DataReceived
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            add
            {
                dataReceived += value;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            remove
            {
                dataReceived -= value;
            }
        }

        public event EventHandler<ClientLink> LinkReady
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            add
            {
                linkReady += value;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            remove
            {
                linkReady -= value;
            }
        }

        public event EventHandler Connected
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            add
            {
                connected += value;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            remove
            {
                connected -= value;
            }
        }

        public event EventHandler Disconnected
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            add
            {
                disconnected += value;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            remove
            {
                disconnected -= value;
            }
        }

        public event EventHandler<Exception> ConnectionFailed
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            add
            {
                connectionFailed += value;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            remove
            {
                connectionFailed -= value;
            }
        }

        public event EventHandler<Exception> OnlineFailed
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            add
            {
                onlineFailed += value;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            remove
            {
                onlineFailed -= value;
            }
        }

        public event EventHandler HardReloadTriggered
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            add
            {
                hardReloadTriggered += value;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            remove
            {
                hardReloadTriggered -= value;
            }
        }

        public int UpdateNetworkDelayDuringLoadingMS
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public event Action<object, ClientLink> BeginConnectToServer
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            add
            {
                beginConnectToServer += value;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            remove
            {
                beginConnectToServer -= value;
            }
        }

        // Whether the game is running as an Offline version of the game
        public bool Offline
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                // Settings is checked first so a link without settings counts as online rather
                // than throwing.
                return CurrentClientLink != null && CurrentClientLink.Settings != null && CurrentClientLink.Offline;
            }
        }

        public ClientComponent.AnubisCommand CurrentAnubisCommand
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                // Read from the process arguments on every call; None when the application or its
                // arguments are missing.
                return GameApplication.Instance?.Args?.AnubisCommand ?? AnubisCommand.None;
            }
        }

        public ClientComponent.ServerLocation CurrentServerLocation
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                // Auto is the answer whenever there is no current link or it has no settings.
                return CurrentClientLink?.Settings != null ? CurrentClientLink.Settings.ServerLocation : ServerLocation.Auto;
            }
        }

        [TemplateIgnore(true)]
        public Dictionary<string, string> Server_Names
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return default(Dictionary<string, string>);
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            // A client without links gets one; each link connects with the settings the program
            // was started with, and the component connects on its own when AutoConnect is set and
            // the settings name a server.
            if (links == null || links.Count == 0)
                Links = new List<ClientLink> { new ClientLink(this, "Default") };
            // Settings must be filled before the next lines read Settings.Host, otherwise the
            // current link's Settings would not be set yet.
            InitLinkSettings();
            // The first link becomes current before any connection; OnLinkConnected later replaces
            // it with whichever link connects.
            CurrentClientLink = links[0];
            if (autoConnect && CurrentClientLink.Settings.Host != null)
            {
                // Marked before connecting so OnUpdate will not start a second connection for the
                // same link.
                AutoConnected = true;
                ConnectLink(CurrentClientLink);
            }
        }

        /// <summary>
        /// The settings a link connects with: the server and port given on the command line
        /// (RemoteIp, Port), the server location, whether P2P is allowed, and the command, server type and
        /// automatcher a link with no server goes to the matchmaker with.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public ClientSettings GetClientSettings()
        {
            var arguments = GameApplication.Instance?.Args;
            // A new object per call, so each link gets its own settings rather than a shared
            // instance.
            var settings = new ClientSettings();
            if (arguments != null)
            {
                settings.Host = arguments.RemoteIp;
                // A missing port on the command line becomes 0.
                settings.Port = arguments.Port ?? 0;
                settings.ServerLocation = arguments.ServerLocation;
                settings.AllowP2P = arguments.AllowP2P;
                settings.AnubisCommand = arguments.AnubisCommand;
                settings.ServerType = arguments.ServerType;
                settings.Matcher = arguments.Automatcher;
            }
            // The token is copied when the settings are built, and is null when no session is open
            // at that moment; ConnectLink does not rebuild settings.
            settings.authToken = Authentication?.Session?.AccessToken;
            return settings;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void InitLinkSettings()
        {
            // Each link gets its own freshly built settings, overwriting whatever it held before.
            foreach (var link in links)
                link.Settings = GetClientSettings();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void PostCreate()
        {
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            // Links are disconnected first, then the socket is closed, disposed and cleared.
            DisconnectFromServers();
            DestroyEnetSocket();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
            // A client sent to automatch (no server named) connects on its own once the player's session is
            // open: its link asks the matchmaker for its room.
            if (autoConnect && !autoConnected && CurrentAnubisCommand == AnubisCommand.Automatch && Authentication?.Session != null)
            {
                // Once the session opens, this path runs a single time because AutoConnected is
                // set before connecting.
                AutoConnected = true;
                ConnectLink(CurrentClientLink);
            }
            // Network pumping runs on every update, whether or not an automatic connection was
            // started.
            UpdateNetwork();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected void UpdateNetwork()
        {
            if (links != null)
            {
                // A snapshot is walked so handlers that add or remove links during Update do not
                // break the enumeration; the socket is pumped after all links.
                foreach (var link in links.ToArray())
                    link.Connection?.Update();
            }
            enetSocket?.Update();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void DisconnectFromServers()
        {
            if (links == null)
                return;
            // The snapshot lets Disconnect's handlers change the list safely.
            foreach (var link in links.ToArray())
            {
                // Links that never got a connection, or whose connection is already Closed, are
                // skipped.
                if (link.Connection != null && link.Connection.State != Connection.ConnectionState.Closed)
                    Disconnect(link);
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void ConnectLink(ClientLink link)
        {
            link.Owner = this;
            // Removing before adding keeps exactly one subscription of each handler when the same
            // link is connected more than once; removing a handler that is not attached does
            // nothing.
            link.Connected -= Link_Connected;
            link.Connected += Link_Connected;
            link.Disconnected -= Link_Disconnected;
            link.Disconnected += Link_Disconnected;
            link.DataReceived -= Link_DataReceived;
            link.DataReceived += Link_DataReceived;
            link.ConnectionFailed -= Link_ConnectionFailed;
            link.ConnectionFailed += Link_ConnectionFailed;
            // BeginConnectToServer is raised before Connect, so listeners hear of the attempt
            // before any event from the link.
            OnBeginConnectToServer(link);
            link.Connect();
        }

        /// <summary>
        /// A link's events come from its connection's thread; they reach the component in its
        /// world's update.
        /// </summary>
        private void InWorld(Action action)
        {
            // With a world, the action is queued through World.Context.Post and runs later on that
            // context; without one it runs at once on the calling thread.
            if (World != null)
                World.Context.Post(state => action(), null);
            else
                action();
        }

        private void Link_Connected(object link, EventArgs e)
        {
            // The sender is cast back to ClientLink, so these handlers expect the link itself as
            // the sender.
            InWorld(() => OnLinkConnected((ClientLink)link));
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void OnDisconnected()
        {
            // Raised with the component as sender; CurrentClientLink is not changed on disconnect.
            disconnected?.Invoke(this, EventArgs.Empty);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void OnConnectionError(ClientLink link, Exception e)
        {
            // The failure is logged with the link's Id and the exception, then ConnectionFailed is
            // raised with the component, not the link, as sender.
            Log.Error("The link " + link.Id + " could not connect: " + e.Message, exception: e);
            connectionFailed?.Invoke(this, e);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void OnOnlineError(Exception e)
        {
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void OnOnlineError(Exception e, ClientLink link)
        {
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void OnConnected()
        {
            connected?.Invoke(this, EventArgs.Empty);
        }

        // Utility functions
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Disconnect(ClientLink link)
        {
            // Delegates to the link; the disconnect notice arrives later through
            // Link_Disconnected.
            link.Disconnect();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void OnLinkConnected(ClientLink link)
        {
            // Order matters: the current link is set first, so LinkReady and then Connected
            // handlers both see the newly connected link as current.
            Log.Info("Client: connected to " + link.Connection?.RemoteEndPoint);
            CurrentClientLink = link;
            linkReady?.Invoke(this, link);
            OnConnected();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void OnBeginConnectToServer(ClientLink link)
        {
            beginConnectToServer?.Invoke(this, link);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void DoHardReload()
        {
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void ControlMessageReceived(object sender, JObject message)
        {
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void ControlMessageReceived(object sender, JObject message, Connection.MessageType messageType, string requestName)
        {
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void Connection_StateChanged(object sender, Connection.ConnectionState oldState, Connection.ConnectionState newState)
        {
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected void Link_Disconnected(object link, EventArgs e)
        {
            // Posted to the world like the other link events, so Disconnected handlers run on the
            // world's context.
            InWorld(OnDisconnected);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected void Link_DataReceived(object sender, Connection.DataReceivedEventArgs e)
        {
            // Unlike the other link events, data is forwarded at once on the calling thread,
            // keeping the original sender.
            dataReceived?.Invoke(sender, e);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected void Link_ConnectionFailed(object sender, Exception e)
        {
            // The failing link is taken from the sender and passed on with the exception.
            InWorld(() => OnConnectionError((ClientLink)sender, e));
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected void OnEnterForeground()
        {
        }

        /// <summary>
        /// A server error reported through a control message ends the connection it came on.
        /// </summary>
        public System.Threading.Tasks.Task PostProcessControlMessage(Connection connection, Connection.ControlMessageData request, System.Threading.CancellationToken ct)
        {
            // The request's Action string is compared with the ServerError name; a match closes
            // only the connection the message came on.
            if (request.Action == Connection.RequestName.ServerError.ToString())
                connection.Close();
            // No asynchronous work is done, so a completed task is returned and the token is not
            // used.
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Null until OnCreate or the Links setter assigns a list.
        /// </summary>
        private List<ClientLink> links;

        private bool threadedNetwork;

        /// <summary>
        /// Created lazily by CreateEnetSocket and cleared by DestroyEnetSocket.
        /// </summary>
        private EnetSocket enetSocket;

        /// <summary>
        /// Kept in step with ClientLink.Instance through the CurrentClientLink setter.
        /// </summary>
        private ClientLink currentClientLink;

        private string serverId;

        private bool autoConnect;

        /// <summary>
        /// Guards both automatic connection paths so each fires at most once.
        /// </summary>
        private bool autoConnected;

        private EventHandler<Connection.DataReceivedEventArgs> dataReceived;

        private EventHandler<ClientLink> linkReady;

        private EventHandler connected;

        private EventHandler disconnected;

        private EventHandler<Exception> connectionFailed;

        private EventHandler<Exception> onlineFailed;

        private EventHandler hardReloadTriggered;

        private int updateNetworkDelayDuringLoadingMS;

        private Action<object, ClientLink> beginConnectToServer;

        private SharedTask<ClientLink> getCurrentClientLink;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public ClientComponent()
        {
        }

        #pragma warning disable CS1591
        /// <summary>
        /// Taken from the program's arguments; within this class only Automatch changes behaviour,
        /// by deferring the connection until a session exists.
        /// </summary>
        public enum AnubisCommand
        {
            None = 0,
            QuickLaunch = 1,
            Automatch = 2,
            CreateRoom = 3,
            JoinRoom = 4,
            Reconnect = 5,
            HolosSession = 6
        }

        protected enum LinkEvent
        {
            Connected = 0,
            Disconnected = 1
        }

        /// <summary>
        /// Auto is what CurrentServerLocation reports when no link settings are available.
        /// </summary>
        public enum ServerLocation
        {
            Auto = 0,
            None = 1,
            Online = 2,
            Remote = 3,
            Embedded = 4,
            SSH = 5,
            Tunneling = 6,
            P2P = 7
        }
        #pragma warning restore CS1591

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
