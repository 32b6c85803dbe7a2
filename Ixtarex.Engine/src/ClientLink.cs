/*
 * Manages one client's link to a game server: it connects a socket, announces the client to the
 * server, and then opens a Connection whose events it relays as its own. Connect and FindRooms
 * both pull fresh settings from the owning ClientComponent before they open the controller socket.
 * Stop and Disconnect take the socket, lobbies and room state back down. Connection state changes
 * drive which room roles the link holds. When the link is the current Instance for its owner,
 * those changes also switch its settings between online values and stored offline values. The
 * fields for the socket, settings, rooms and lobbies are shared across all these paths, and a null
 * socket is what marks the link as disconnected.
 */
using Ixtarex.Collections;
using Ixtarex.Engine.Collections;
using Ixtarex.Nucleus;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Ixtarex.Templates;
using Lobby = Ixtarex.Engine.LocalAnubis.Lobby;

namespace Ixtarex.Engine
{
    public partial class ClientLink
    {
        /// <summary>
        /// Routed event payload that carries the link the event concerns.
        /// </summary>
        public class EventArgs : RoutedEventArgs
        {
            public ClientLink ClientLink;

            public EventArgs(ClientLink clientLink)
            {
                this.ClientLink = clientLink;
            }
        }

        /// <summary>
        /// These routed events are static, so they are shared by every link; this file raises only
        /// SettingsRestored, always with a null sender.
        /// </summary>
        public static RoutedEvent<EventArgs> SettingsRestored = new RoutedEvent<EventArgs>();
        public static RoutedEvent<OnlinePlatform.BannedFrom> UserBanned = new RoutedEvent<OnlinePlatform.BannedFrom>();
        public static RoutedEvent<EventArgs> UpgradeRequired = new RoutedEvent<EventArgs>();
        public static RoutedEvent<EventArgs> MaintenanceBlock = new RoutedEvent<EventArgs>();

        /// <summary>
        /// The id has no setter path in this class; it is fixed by the two-argument constructor and
        /// compared against Connection ids to filter events.
        /// </summary>
        private string id;
        /// <summary>
        /// A fallback copy of settings: the constructor fills it from appSettings, SaveSettings and
        /// the offline branch of Connection_StateChanged overwrite it, and RestoreSettings and the
        /// online branch copy it back.
        /// </summary>
        [Browsable(true)]
        private ClientSettings SavedSettings;
        /// <summary>
        /// The live settings stay null until Connect or FindRooms fetch them from the owner, or
        /// until RestoreSettings copies SavedSettings in.
        /// </summary>
        private ClientSettings settings;

        private Room room;
        private Room teamRoom;

        private List<Room> availableRooms;
        private List<Room> availableTeamRooms;

        private Connection connection;
        private ClientComponent owner;
        private bool ephemeral;
        private bool exclusive;
        /// <summary>
        /// Public and reassigned by Connect, FindRooms, Stop and Disconnect; IsDisconnected is
        /// simply a null test on it.
        /// </summary>
        public AnubisClientSocket ControllerSocket;

        /// <summary>
        /// The lobbies are disposed and nulled under lock(this) by Stop, CloseLobby and
        /// CloseTeamLobby, so each one is disposed at most once.
        /// </summary>
        private Lobby lobby;
        private Lobby teamLobby;

        private readonly KeyValueSet attributes = new KeyValueSet();
        private readonly KeyValueSet properties = new KeyValueSet();

        /// <summary>
        /// What the link says of its device (its manufacturer...), kept with the link.
        /// </summary>
        public KeyValueSet GetAttributes()
        {
            return attributes;
        }

        /// <summary>
        /// How the link is reached (its transport method...), kept with the link.
        /// </summary>
        public KeyValueSet GetProperties()
        {
            return properties;
        }

        /// <summary>
        /// Builds SavedSettings from the appSettings section with the platform fixed to "GPG". The
        /// ports are parsed with the invariant culture, so a missing value throws
        /// ArgumentNullException and a non-numeric one throws FormatException, and the link is
        /// never constructed.
        /// </summary>
        public ClientLink()
        {
            Debug.WriteLine("ClientLink begin");
            var appSettingsSection = (Ixtarex.Nucleus.Configuration.ConfigurationManager.GetSection("appSettings") as Ixtarex.Nucleus.Configuration.NameValueSectionHandler);
            this.SavedSettings = new ClientSettings()
            {
                Platform = "GPG",
                Host = appSettingsSection.Values["ANUBIS_HOST"],
                Port = Int32.Parse(appSettingsSection.Values["ANUBIS_PORT"], System.Globalization.CultureInfo.InvariantCulture),
                TeamHost = appSettingsSection.Values["ANUBIS_TEAMHOST"],
                TeamPort = Int32.Parse(appSettingsSection.Values["ANUBIS_TEAMPORT"], System.Globalization.CultureInfo.InvariantCulture),
            };
            Debug.WriteLine("ClientLink end");
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so SavedSettings is filled before the
        /// owner and id are set.
        /// </summary>
        public ClientLink(ClientComponent owner, string id)
            : this()
        {
            this.owner = owner;
            this.id = id;
        }

        /// <summary>
        /// The link of the ClientComponent in use: the one it set as its current link.
        /// </summary>
        public static ClientLink Instance { get; internal set; }

        /// <summary>
        /// The setter stores nothing. It throws unless the value equals the Id of
        /// ClientLink.Instance; with no Instance that Id is null, so only a null value passes.
        /// </summary>
        [Browsable(true)]
        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                if (value != ClientLink.Instance?.Id)
                {
                    throw new ArgumentException(string.Format("Invalid Id \"{0}\"", value), "value");
                }
            }
        }

        [Browsable(true)]
        public ClientSettings Settings
        {
            get
            {
                return this.settings;
            }
            set
            {
                this.settings = value;
            }
        }

        [Browsable(true)]
        [TemplateIgnore(true)]
        public Room Room
        {
            get
            {
                return room;
            }
            set
            {
                room = value;
            }
        }

        public RoomUser RoomUser { get; private set; }

        [Browsable(true)]
        [TemplateIgnore(true)]
        public Room TeamRoom
        {
            get
            {
                return teamRoom;
            }
            set
            {
                teamRoom = value;
            }
        }

        public RoomUser TeamRoomUser { get; private set; }

        [Browsable(true)]
        [TemplateIgnore(true)]
        public bool IsRoomOwner { get; private set; }
        [Browsable(true)]
        [TemplateIgnore(true)]
        public bool IsTeamRoomOwner { get; private set; }

        /// <summary>
        /// Write-only; the rooms are read back through AvailableRoomInfos.
        /// </summary>
        [Browsable(false)]
        public List<Room> AvailableRooms
        {
            set
            {
                this.availableRooms = value;
            }
        }

        /// <summary>
        /// Null when no list was set; otherwise every get builds a fresh list of RoomInfo wrappers,
        /// so edits to the result do not reach the stored rooms.
        /// </summary>
        [Browsable(true)]
        public List<RoomInfo> AvailableRoomInfos
        {
            get
            {
                return availableRooms?.Select(r => new RoomInfo(r)).ToList();
            }
        }

        [Browsable(false)]
        public List<Room> AvailableTeamRooms
        {
            set
            {
                this.availableTeamRooms = value;
            }
        }

        [Browsable(true)]
        public List<RoomInfo> AvailableTeamRoomInfos
        {
            get
            {
                return availableTeamRooms?.Select(r => new RoomInfo(r)).ToList();
            }
        }

        [Browsable(false)]
        [TemplateIgnore(true)]
        public Connection Connection
        {
            get
            {
                return this.connection;
            }
            set
            {
                this.connection = value;
            }
        }

        [Browsable(false)]
        [TemplateIgnore(true)]
        public ClientComponent Owner
        {
            get
            {
                return owner;
            }
            internal set
            {
                owner = value;
            }
        }

        public bool Ephemeral
        {
            get
            {
                return ephemeral;
            }
            set
            {
                ephemeral = value;
            }
        }

        /// <summary>
        /// Reads the live settings, so it depends on Connect, FindRooms or RestoreSettings having
        /// set them first.
        /// </summary>
        public bool Offline
        {
            get
            {
                return !Settings.online;
            }
        }

        public bool Exclusive
        {
            get
            {
                return exclusive;
            }
            set
            {
                exclusive = value;
            }
        }

        /// <summary>
        /// Runs as fire-and-forget async void, so callers learn the outcome only through the
        /// Connected and ConnectionFailed events. The steps run in this order: fetch settings, get
        /// a room, point host and port at that room, open the socket, send the first message, then
        /// open the Connection.
        /// </summary>
        [EnabledIf("IsDisconnected")]
        [Verb]
        public async void Connect()
        {
            Debug.WriteLine("[ClientLink] Connect Begin");
            Debug.WriteLine(string.Format("[ClientLink] Connect IsConnected: {0}", IsConnected));
            if (Owner != null)
            {
                Settings = Owner.GetClientSettings();
            }

            try
            {
                // A link sent to automatch with no server named has the matchmaker find or make its room; a
                // link with a room goes to the game server at the address the room gives.
                if (Settings.Host == null && Settings.AnubisCommand == ClientComponent.AnubisCommand.Automatch)
                {
                    // This branch reads Owner directly, so an automatch without a host needs an
                    // owning ClientComponent with an authenticated session.
                    var session = Owner.Authentication.Session;
                    Room = await session.GetService<MatchmakerService>().CreateClientHostedRoom(Settings.ServerType, Settings.Matcher, new RoomUser(session.Credential, session.FedId));
                }
                // A room, whether it came from the matchmaker or was set beforehand, overrides any
                // configured host and port with the room's controller address.
                if (Room != null)
                {
                    Settings.Host = Room.ControllerHost;
                    Settings.Port = Room.ControllerPort;
                }
                // A new socket replaces any earlier one; from here on IsDisconnected is false even
                // if the connect below fails.
                ControllerSocket = new AnubisClientSocket();
                IPAddress ip;
                // An IP literal is connected through an IPEndPoint, anything else by host name,
                // off the calling thread.
                if (IPAddress.TryParse(Settings.Host, out ip))
                    await Task.Run(() => ControllerSocket.ConnectSync(new IPEndPoint(ip, Settings.Port)));
                else
                    await Task.Run(() => ControllerSocket.Connect(Settings.Host, Settings.Port));

                Debug.WriteLine(string.Format("[ClientLink] Connect ControllerSocket IsConnected: {0}", ControllerSocket == null? "null": ControllerSocket.IsConnected.ToString()));
                Debug.WriteLine(string.Format("[ClientLink] Connect DeviceToken: {0}", settings.deviceToken == null ? "null" : "set"));
                // The token is forwarded as is and becomes a null JSON value when it is unset.
                string deviceToken = settings.deviceToken;
                // When the socket did not come up, Connect returns quietly here: neither Connected
                // nor ConnectionFailed fires, and the socket is not cleared.
                if (!TryInitUser(deviceToken?.ToString()))
                { 
                    return;
                }
                // Then the connection's handshake checks the versions.
                CreateConnection();
                // Opening uses the Connection's own cancellation token; Connected fires only once
                // OpenAsync completes without throwing.
                await Connection.OpenAsync(Connection.CancellationToken);
                Connected?.Invoke(this, System.EventArgs.Empty);
            }
            catch (Exception e)
            {
                // A refused or lost connection is reported as a ConnectionException; a refusal
                // by the server (its version check) as itself.
                Stop();
                // Stop has already released the socket and lobbies. For example, a SocketException
                // while connecting to port 7000 reaches handlers as a ConnectionException whose
                // message names the host and ":7000", with the original exception inside it.
                ConnectionFailed?.Invoke(this, e is System.Net.Sockets.SocketException || e is System.IO.IOException ? new ConnectionException("Could not connect to " + Settings.Host + ":" + Settings.Port + ".", e) : e);
            }

            Debug.WriteLine("[ClientLink] Connect end");
        }

        /// <summary>
        /// The server learns who the client is (its slot, credential, federation id and device
        /// token, and the room the link joined with that room's users) from its first (lobby) message;
        /// false when the link has no open socket to send it on.
        /// </summary>
        private bool TryInitUser(string deviceToken)
        {
            // A socket that exists but is not connected counts the same as having no socket.
            if (ControllerSocket == null || !ControllerSocket.IsConnected)
                return false;
            // The message is built from the application arguments, the owner's session and Room;
            // any missing piece along those null-conditional chains becomes a JSON null instead of
            // throwing.
            var clientData = new JObject
            {
                { "slot", GameApplication.Instance?.Args?.Slot },
                { "credential", GameApplication.Instance?.Args?.Credential },
                { "fedId", Owner?.Authentication?.Session?.FedId.FormattedCredential },
                { "deviceToken", deviceToken },
                { "room", Room == null ? null : new JObject { { "id", Room.Id }, { "users", JArray.FromObject(Room.Members) } } },
            };
            // The JSON is serialized without indentation and sent as UTF-8 bytes tagged with the
            // Anubis message type, ahead of any traffic from the Connection.
            ControllerSocket.Send(new ArraySegment<byte>(System.Text.Encoding.UTF8.GetBytes(clientData.ToString(Newtonsoft.Json.Formatting.None))), MessageReader.FormattedMessageType.Anubis);
            return true;
        }

        /// <summary>
        /// Sends a message (an action and its data) to the server over the link's connection,
        /// without waiting for its reply; a link without a connection sends nothing.
        /// </summary>
        public async void SendMessage(string action, object data)
        {
            // Before CreateConnection runs, or after the connection is dropped, calls are silently
            // ignored.
            if (Connection == null)
                return;
            try
            {
                // JObject.FromObject sits inside the try, so data that cannot convert to a JSON
                // object (a string, for example) is logged as a warning, just like a failed send.
                await Connection.SendRequestAsync(action, JObject.FromObject(data), Connection.CancellationToken);
            }
            catch (Exception e)
            {
                Ixtarex.Log.Warning("[ClientLink] " + action + " was not sent: " + e.Message);
            }
        }

        /// <summary>
        /// Keeps the current live settings as the fallback that RestoreSettings and the online
        /// state change bring back.
        /// </summary>
        public void SaveSettings()
        {
            SavedSettings = settings;
        }

        /// <summary>
        /// Listeners of the static event get this link in the event args, because the sender passed
        /// is null.
        /// </summary>
        public void RestoreSettings()
        {
            settings = SavedSettings;

            SettingsRestored.Raise(null, new EventArgs(this));
        }

        /// <summary>
        /// Closes the connection first, then the socket, then clears any room state. An owner drops
        /// its room and disposes its lobby; a plain user only forgets the room.
        /// </summary>
        [EnabledIf("IsConnected")]
        [Verb]
        public void Disconnect()
        {
            connection.Close();
            if (ControllerSocket != null)
            {
                ControllerSocket.DisconnectSync();
                ControllerSocket = null;
            }
            Ephemeral = false;

            // Ownership is checked before membership, so a link flagged as owner never takes the
            // user path, even with a RoomUser set.
            if (IsRoomOwner)
            {
                StopAndCloseRoom();
            }
            else if(RoomUser != null)
            {
                StopAndCloseRoomUser();
            }

            // The team room is handled the same way through the main=false variants, independently
            // of the main room.
            if (IsTeamRoomOwner)
            {
                StopAndCloseRoom(false);
            }
            else if (TeamRoomUser != null)
            {
                StopAndCloseRoomUser(false);
            }
        }

        /// <summary>
        /// Opens only the controller socket, with authentication headers attached; unlike Connect
        /// it sends no first message and creates no Connection.
        /// </summary>
        [EnabledIf("IsDisconnected")]
        [Verb]
        public async void FindRooms()
        {
            Debug.WriteLine("ClientLink FindRooms Begin");

			if (Owner != null)
            {
                Settings = Owner.GetClientSettings();
            }

            try
            {
                Debug.WriteLine(string.Format("ClientLink FindRooms Settings.Host: {0}", Settings.Host));
                Debug.WriteLine(string.Format("ClientLink FindRooms Settings.Port: {0}", Settings.Port));
                ControllerSocket = new AnubisClientSocket();
                IPAddress ip;

				// The headers carry the settings' auth token, plus a host header built from the
				// current application domain, with a fixed fallback domain when looking it up
				// throws.
				string token = Settings.authToken;
				Dictionary<string, string> aux = new Dictionary<string, string>();
				aux.Add("Authentication", token);
                string currentDomain = "appserver.example";
                try{
                    currentDomain = Ixtarex.Util.ApplicationDomains.Current.DomainName;
                }
                catch(Exception e)
                {
                    Debug.WriteLine("Failed to get domain");
                }

                aux.Add("host", "platform.com." + currentDomain);
				ControllerSocket.Headers = aux;
				
                // Uses the same split as Connect: an IP literal connects synchronously through an
                // endpoint, and anything else connects by host name, in both cases on a pool
                // thread.
                if (IPAddress.TryParse(Settings.Host, out ip))
                {
                   
                    await Task.Run(() =>
                    {
                        Debug.WriteLine(string.Format("ControllerSocket: {0}", ControllerSocket.IsConnected));
                        ControllerSocket.ConnectSync(new IPEndPoint(ip, Settings.Port));
                        Debug.WriteLine(string.Format("ControllerSocket: {0}", ControllerSocket.IsConnected));
                    });
                    Debug.WriteLine("Socket ready");

                }
                else
                {
                    await Task.Run(() =>
                    {
                        ControllerSocket.Connect(Settings.Host, Settings.Port);
                    });
				}
				
			}
			catch (Exception e)
            {
                Stop();
                Connection.State = Connection.ConnectionState.idle;
			}
            Debug.WriteLine("ClientLink FindRooms End");

            
		}

        /// <summary>
        /// True whenever a socket object exists or either room is set, even with no live socket;
        /// for example, a link left with only a Room after Stop still reports connected.
        /// </summary>
        [Browsable(true)]
        public bool IsConnected
        {
            get
            {
                if (ControllerSocket != null)
                    return true;

                if(TeamRoom != null)
                    return true;

                if(Room != null)
                    return true;

                return false;
            }
        }

        [Browsable(true)]
        [TemplateIgnore(true)]
        public bool IsReady { get; set; }
        /// <summary>
        /// Disconnect is enabled by IsConnected and Connect by this property, and the two can both
        /// be true when a room is set without a socket.
        /// </summary>
        [Browsable(false)]
        public bool IsDisconnected { get { return ControllerSocket == null; } }

        /// <summary>
        /// Returns -1 when there is no connected socket and 0 when reading the socket's value
        /// throws, so callers can tell those two cases apart from a measured time.
        /// </summary>
        [Browsable(true)]
        public long RTT
        {
            get
            {
                try
                {
                    if (ControllerSocket != null && ControllerSocket.IsConnected)
                    {
                        return ControllerSocket.RTT;
                    }

                    return -1;
                }
                catch (Exception eError)
                {
                    Debug.WriteLine("ClientLink RTT::ERROR: " + eError.Message);
                    return 0;
                }
            }
        }

        /// <summary>
        /// This and the two ping counters below return 0 when there is no socket, without checking
        /// whether the socket is connected.
        /// </summary>
        public int ActionPhaseRTT
        {
            get
            {
                if (ControllerSocket != null)
                {
                    return ControllerSocket.ActionPhaseRTT;
                }

                return 0;
            }
        }
        
        public int PingRetryCount
        {
            get
            {
                if (ControllerSocket != null)
                {
                    return ControllerSocket.LinkPingRetries;
                }

                return 0;
            }
        }

        public int PingMaxRetries
        {
            get
            {
                if (ControllerSocket != null)
                {
                    return ControllerSocket.LinkPingMaximumRetries;
                }

                return 0;
            }
        }

        

        /// <summary>
        /// Returns -1 when there is no socket, as RTT does.
        /// </summary>
        [Browsable(true)]
        public long LastServerTimeDelta
        {
            get
            {
                if (ControllerSocket == null)
                    return -1;
                return ControllerSocket.LastServerTimeDelta;
            }
        }

        /// <summary>
        /// This and CurrentTime return null when there is no socket; otherwise they return the
        /// socket's clock value formatted by its ToString.
        /// </summary>
        [Browsable(true)]
        public string ServerTime {
            get
            {
                if (ControllerSocket == null)
                    return null;
                return ControllerSocket.ServerTime.ToString();
            }
        }

        [Browsable(true)]
        public string CurrentTime
        {
            get
            {
                if (ControllerSocket == null)
                    return null;
                return ControllerSocket.ClientTime.ToString();
            }
        }

        /// <summary>
        /// Writes straight into the socket's server delta, so it needs a socket to be present.
        /// </summary>
        [Browsable(true)]
        public int SimulateCheatDeltaTime {
            set
            {
                ControllerSocket.ServerDeltaTime = value;
            }
        }

        /// <summary>
        /// Write-only, like TeamLobby; Stop and the Close methods dispose whatever was set here.
        /// </summary>
        public Lobby Lobby
        {
            set
            {
                lobby = value;
            }
        }

        public Lobby TeamLobby
        {
            set
            {
                teamLobby = value;
            }
        }

        /// <summary>
        /// These instance events are raised by Connect and by relaying the Connection's events,
        /// after filtering on the link id.
        /// </summary>
        public event EventHandler<Connection.DataReceivedEventArgs> DataReceived;
        public event EventHandler<Exception> ConnectionFailed;
        public event EventHandler Connected;
        public event EventHandler Disconnected;

        /// <summary>
        /// Resolved on every access through the owner's own owner, so both must be set.
        /// </summary>
        private AuthenticationComponent Authentication
        {
            get
            {
                return owner.Owner.GetComponent<AuthenticationComponent>();
            }
        }

        /// <summary>
        /// The credential comes from the application arguments when one was given and is the
        /// default value otherwise; the second credential is always the default. The handlers are
        /// attached before the socket learns of the connection.
        /// </summary>
        protected void CreateConnection()
        {
            var arguments = GameApplication.Instance?.Args;
            var credential = arguments?.Credential != null ? new Credential(arguments.Credential) : default(Credential);
            Connection = new Connection(Owner, ControllerSocket, Owner?.Authentication, credential, default(Credential), arguments?.ServerType, Settings, Owner);
            Connection.ServerClientId = Id;
            Connection.StateChanged += Connection_StateChanged;
            Connection.DataReceived += Connection_DataReceived;
            Connection.ConnectionFailed += Connection_ConnectionFailed;
            // The socket tells of the connection that runs over it and of the link's settings.
            ControllerSocket.Connection = Connection;
            ControllerSocket.Settings = Settings;
        }

        /// <summary>
        /// The socket is dropped outside the lock; the lobbies are disposed inside it, which
        /// serialises Stop against CloseLobby and CloseTeamLobby.
        /// </summary>
        public void Stop()
        {
            if (ControllerSocket != null)
            {
                ControllerSocket.DisconnectSync();
                ControllerSocket = null;
            }

            lock (this)
            {
                if (lobby != null)
                {
                    lobby.Dispose();
                    lobby = null;
                }

                if (teamLobby != null)
                {
                    teamLobby.Dispose();
                    teamLobby = null;
                }
            }

            // Cancels the tokens handed out to this link, so a Disconnect queued by Schedule does
            // not run after a stop.
            ClientManager.StopAllTasksForSender(this);
        }

        /// <summary>
        /// Leaves the socket and room fields untouched; only the main lobby goes.
        /// </summary>
        public void CloseLobby()
        {
            lock (this)
            {
                if (lobby != null)
                {
                    lobby.Dispose();
                    lobby = null;
                }
            }
        }

        public void CloseTeamLobby()
        {
            lock (this)
            {
                if (teamLobby != null)
                {
                    teamLobby.Dispose();
                    teamLobby = null;
                }
            }
        }

        /// <summary>
        /// Events from a Connection whose Id differs from this link's Id are dropped; events from
        /// any other sender type pass through.
        /// </summary>
        private void Connection_DataReceived(object sender, Connection.DataReceivedEventArgs e)
        {
            if (sender is Connection && ((Connection)sender).Id != Id)
            {
                return;
            }

            DataReceived.Raise(this, e);
        }

        /// <summary>
        /// State values are tested as bit flags, so a single new state can trigger several of the
        /// branches below.
        /// </summary>
        private void Connection_StateChanged(object connection, Connection.ConnectionState oldState, Connection.ConnectionState newState)
        {
            if ((newState & Connection.ConnectionState.connected_as_host) == Connection.ConnectionState.connected_as_host)
            {
                IsRoomOwner = true;
            }
            else if ((newState & Connection.ConnectionState.idle) == Connection.ConnectionState.idle)
            {
                if (RoomUser == null)
                {
                    IsRoomOwner = false;
                }
            }

            // The team role is evaluated on its own. For example, a state carrying
            // connected_as_host and idle sets IsRoomOwner, and it clears IsTeamRoomOwner only when
            // there is no TeamRoomUser.
            if ((newState & Connection.ConnectionState.connected_as_team_host) == Connection.ConnectionState.connected_as_team_host)
            {
                IsTeamRoomOwner = true;
            }
            else if ((newState & Connection.ConnectionState.idle) == Connection.ConnectionState.idle)
            {
                if (TeamRoomUser == null)
                {
                    IsTeamRoomOwner = false;
                }
            }

            // On idle, a room joined as a user is forgotten; a room this link owns is kept.
            if((newState & Connection.ConnectionState.idle) == Connection.ConnectionState.idle)
            {
                if (RoomUser != null)
                {
                    StopAndCloseRoomUser();
                }

                if (TeamRoomUser != null)
                {
                    StopAndCloseRoomUser(false);
                }
            }


            // Listeners hear about Disconnected at once, while the full Disconnect follows 3000 ms
            // later on the main thread, unless Stop cancels it first.
            if ((newState & Connection.ConnectionState.closed) == Connection.ConnectionState.closed)
            {
                Schedule(3000, Disconnect);

                Disconnected.Raise(this, new System.EventArgs());
            }

            // Only the link that is current Instance for this same owner goes on to the online and
            // offline handling; any other link stops here.
            var ownedLink = ClientLink.Instance;

            if (ownedLink == null || ownedLink.owner != owner)
            {
                return;
            }

            // The branch disconnects, stores the settings as the fallback, and marks them offline
            // with the ports and team host cleared. It also forgets both rooms and both room
            // users.
            if ((newState & Connection.ConnectionState.offline) == Connection.ConnectionState.offline)
            {
                ownedLink.Disconnect();
                ownedLink.SavedSettings = ownedLink.settings;
                ownedLink.settings.online = false;
                if(owner.GetComponent<ClientOverrideComponent>() == null)
                {
                    // The host is pointed at localhost only when the owner has no
                    // ClientOverrideComponent; with one present, the configured host is kept.
                    ownedLink.settings.host = "localhost"; 
                }
                ownedLink.settings.port = 0;
                ownedLink.settings.teamHost = null;
                ownedLink.settings.teamPort = 0;
                ownedLink.room = null;
                ownedLink.teamRoom = null;
                ownedLink.RoomUser = null;
                ownedLink.TeamRoomUser = null;
            }
            else if ((newState & Connection.ConnectionState.online) == Connection.ConnectionState.online)
            {
                // Brings back the settings stored when the link went offline, or the last saved or
                // constructor-built ones.
                ownedLink.settings = ownedLink.SavedSettings;
            }
        }

        /// <summary>
        /// Runs the action that many milliseconds from now, on the main thread.
        /// </summary>
        private async void Schedule(int delay, Action action)
        {
            // Registered with this link as sender: it does not run once the link has stopped.
            System.Threading.CancellationToken stopped = ClientManager.GetTaskToken(this);
            await Task.Delay(delay);
            PInvokeUtil._PInvokeHelpers.InvokeOnMainThread(this, () =>
            {
                // The token is checked on the main thread when the delay ends, so a Stop that
                // happens between scheduling and running suppresses the action.
                if (!stopped.IsCancellationRequested)
                    action();
            });
        }

        /// <summary>
        /// Leaves the room this link owns (the team room when main is false) and closes its lobby.
        /// </summary>
        private void StopAndCloseRoom(bool main = true)
        {
            if (main)
            {
                IsRoomOwner = false;
                Room = null;
                CloseLobby();
            }
            else
            {
                IsTeamRoomOwner = false;
                TeamRoom = null;
                CloseTeamLobby();
            }
        }

        /// <summary>
        /// Leaves the room this link joined as a user (the team room when main is false).
        /// </summary>
        private void StopAndCloseRoomUser(bool main = true)
        {
            // Only clears the references; no lobby is closed, because a user does not hold one.
            if (main)
            {
                RoomUser = null;
                Room = null;
            }
            else
            {
                TeamRoomUser = null;
                TeamRoom = null;
            }
        }

        /// <summary>
        /// Applies the same id filter as Connection_DataReceived before re-raising the failure as
        /// this link's ConnectionFailed.
        /// </summary>
        private void Connection_ConnectionFailed(object sender, Exception e)
        {
            if ((sender is Connection) && ((Connection)sender).Id != Id)
            {
                return;
            }

            ConnectionFailed.Raise(this, e);
        }
    }
}
