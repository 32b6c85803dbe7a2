/*
 * Keeps one client link to a server. A control socket carries JSON control messages, and channels
 * carry raw data. Open attaches the control socket, builds the control channel and sets the state
 * to Handshaking. OpenAsync then sends the Handshake request and moves the state to Opened, or
 * closes the connection if the request fails. Update drives every socket and then fails requests
 * whose time is up. Each parsed control message is raised as an event and then routed by its type,
 * while per-request-name delegate lists, guarded by locks, hold the handlers and post-processors
 * registered from outside.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.IO.Compression;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Sequences;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static Ixtarex.Engine.Math;
using System.Net;

namespace Ixtarex.Engine
{
	public partial class Connection
	{
		/// <summary>
		/// Closing is 0, so default(ConnectionState) is Closing, not Closed. The links test a state
		/// as bit flags (ClientLink), so each other state has a bit of its own; idle and closed are
		/// the links' names for Closed, and the room and online states are bits of the links.
		/// </summary>
		public enum ConnectionState
		{
			Closing,
			Closed,
			Handshaking,
			/// <summary>
			/// The explicit 4 keeps Opened a single bit. Without it Opened would be 3, which equals
			/// Closed (1) | Handshaking (2). With it, Opened | connected_as_host, for example, is 4
			/// | 8 = 12.
			/// </summary>
			Opened = 4,
			/// <summary>
			/// idle and closed share Closed's value 1, so ToString on a state of 1 may give any of
			/// the three names, and code that compares state names as text can miss.
			/// </summary>
			idle = Closed,
			closed = Closed,
			connected_as_host = 8,
			connected_as_team_host = 16,
			offline = 32,
			online = 64,
		}

		/// <summary>
		/// An incoming control message names one of these in its Type field. Reply and Request are
		/// routed onward, while Message is only seen through the ControlMessageReceived event.
		/// </summary>
		public enum MessageType
		{
			Message,
			Request,
			Reply
		}

		/// <summary>
		/// Values stored per request name in the contexts table below.
		/// </summary>
		public enum RequestContext
		{
			Application,
			World,
			Any
		}

		/// <summary>
		/// These names are used as text through ToString: as keys of the contexts and delegate
		/// tables, and as the request names sent on the wire. Renaming a member changes all of
		/// them.
		/// </summary>
		public enum RequestName
		{
			Handshake,
			StartEnetSocket,
			OpenChannel,
			CloseChannel,
			PauseServer,
			ResumeServer,
			CloseConnection,
			Ping,
			ServerError,
			SetAgeAndGender,
			RegisterPNTransport,
			UnregisterPNTransport,
			Automatch,
			CustomRequest,
		}

		/// <summary>
		/// A handler registered for one request name. It gets the request's arguments and a reply
		/// object to fill.
		/// </summary>
		public delegate Task<bool> ControlMessageDelegate(Connection connection, JObject args, JObject reply, CancellationToken ct);

		public delegate Task<bool> ReplyHandler(JObject reply, CancellationToken ct);

		/// <summary>
		/// Splits a control message into its action name and its data object.
		/// </summary>
		public class ControlMessageData
		{
			public ControlMessageData(JObject data)
			{
				// A message without this field gives a null token, and ToString on it throws, so
				// the constructor fails on such input.
				Action = data[Jsonify.Action].ToString();
				// The cast with as leaves Data null when the field is missing or is not a JSON
				// object.
				Data = data[Jsonify.Data] as JObject;
			}

			public String Action { [MethodImpl(MethodImplOptions.NoInlining)] get; }
			private JObject _data;
			public JObject Data
			{
				get
				{
					return _data;
				}
				set
				{
					_data = value;
				}
			}
		}

		/// <summary>
		/// Implement this function for information/cleanup operations
		/// </summary>
		public delegate Task<bool> ControlMessagePostProcessDelegate(Connection connection, JObject args, CancellationToken ct);


		public interface IControlMessagePostProcessor
		{
			Task PostProcessControlMessage(Connection connection, ControlMessageData request, CancellationToken ct);
		}

		#region Private

		#region Variables

		/// <summary>
		/// Optional; the constructors pass null when none is given.
		/// </summary>
		private IControlMessagePostProcessor postProcessor;

		// For Running Request context checking
		private Dictionary<string, RequestContext> contexts = new Dictionary<string, RequestContext>
		{
			{ RequestName.Handshake.ToString(), RequestContext.World },
			{ RequestName.StartEnetSocket.ToString(), RequestContext.World },
			{ RequestName.OpenChannel.ToString(), RequestContext.World },
			{ RequestName.CloseChannel.ToString(), RequestContext.World },
			{ RequestName.PauseServer.ToString(), RequestContext.World },
			{ RequestName.ResumeServer.ToString(), RequestContext.World },
			{ RequestName.CloseConnection.ToString(), RequestContext.World },
			{ RequestName.Ping.ToString(), RequestContext.World },
			{ RequestName.ServerError.ToString(), RequestContext.World },
			{ RequestName.SetAgeAndGender.ToString(), RequestContext.Application },
			{ RequestName.RegisterPNTransport.ToString(), RequestContext.Application },
			{ RequestName.UnregisterPNTransport.ToString(), RequestContext.Application },
			{ RequestName.Automatch.ToString(), RequestContext.World },
			{ RequestName.CustomRequest.ToString(), RequestContext.Any },
		};

		private static string InstallVerified;
		private static string InstallVerifiedResult;

		/// <summary>
		/// Replaces the context recorded for a name, or adds it if the name is new.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetExecutionContext(RequestName requestName, RequestContext context)
		{
			SetExecutionContext(requestName.ToString(), context);
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetExecutionContext(string requestName, RequestContext context)
		{
			// The indexer adds unknown names too, so any string can be given a context, and the
			// last call wins.
			contexts[requestName] = context;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Maximum number of enet connections per socket
		/// </summary>
		public const uint MaxEnetConnections = 20; // Carefull when changing this as changing this on server and
		//not on client side will lead to client connect but not be able to send *any* data.

		/// <summary>
		/// Channel for control messages
		/// </summary>
		public const uint ControlChannelId = 0xFFFFFFFF;
		public static uint DefaultChannelCount { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		/// <summary>
		/// Assigned by Open; it is the channel with ControlChannelId over the control socket.
		/// </summary>
		public IChannel ControlChannel { [MethodImpl(MethodImplOptions.NoInlining)] private set; get; }

		private UInt32 ChannelIdGenerator; // All channels should use this to generate unique identifiers

		/// <summary>
		/// Set in the constructor. A positive DefaultControlRequestTimeout in settings wins;
		/// otherwise DefaultControlRequestTimeoutMS is used.
		/// </summary>
		private int DefaultTimeout;

		// Sockets
		private List<ISocket> Sockets = new List<ISocket>();
		private EnetSocket EnetSocket { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		// Channels
		private List<IChannel> Channels = new List<IChannel>();
		private IChannel ControlChannelFallback;

		/// <summary>
		/// Kept as given; World below is taken from it when it is a Component.
		/// </summary>
		private IEnetSocketOwner Owner;

		// Accessed by enet layer to find packets
		private int enetPeerID;

		private AuthenticationComponent Authentication;
		/// <summary>
		/// Null when the owner is not a Component, in which case IsLocal reads false.
		/// </summary>
		private World World { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		#region Security
		/// <summary>
		/// Reads the token of the source created in the constructor.
		/// </summary>
		public CancellationToken CancellationToken { [MethodImpl(MethodImplOptions.NoInlining)] get { return cancellationTokenSource.Token; } }
		private CancellationTokenSource cancellationTokenSource;
		#endregion
		/// <summary>
		/// Starts as Closed (1), not the enum default Closing (0); the constructor's call to Open
		/// moves it to Handshaking.
		/// </summary>
		private ConnectionState state = ConnectionState.Closed;

		/// <summary>
		/// Connection state (read-only)
		/// </summary>
		public ConnectionState State
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{
				// StateChanged is raised for a change only, with the state left and the state reached.
				var previous = state;
				// The field is stored before StateChanged runs, so a handler that reads State sees
				// the new value.
				state = value;
				if (previous != value)
					StateChanged?.Invoke(this, previous, value);
			}
			[MethodImpl(MethodImplOptions.NoInlining)] get { return state; }
		}
		/// <summary>
		/// This is a test for equality, so a state holding other bits beside Opened reads as not
		/// connected.
		/// </summary>
		public bool IsConnected { [MethodImpl(MethodImplOptions.NoInlining)] get { return state == ConnectionState.Opened; } }
		public bool IsConnecting { [MethodImpl(MethodImplOptions.NoInlining)] get { return state == ConnectionState.Handshaking; } }
		/// <summary>
		/// True for this program's own link to the server (its world's client link).
		/// </summary>
		public bool IsLocal { [MethodImpl(MethodImplOptions.NoInlining)] get { return World != null && World.Client != null && World.Client.CurrentClientLink != null && World.Client.CurrentClientLink.Connection == this; } }
		private bool allowReconnect;

		/// <summary>
		/// If disconnect was caused by too many retries or timeouts or invalid data
		/// </summary>
		public bool AllowReconnect { [MethodImpl(MethodImplOptions.NoInlining)] private set { allowReconnect = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return allowReconnect; } }

		/// <summary>
		/// Set only by the constructor, through the private setter.
		/// </summary>
		[Browsable(true)]
		public Credential Credential { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Session has a setter only; the value is kept in this field.
		/// </summary>
		private Session session;
		[Browsable(false)]
		public Session Session
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set { session = value; }
		}

		private Credential fedId;
		[Browsable(true)]

		public Credential FedId
		{
			get { return fedId; }
			[MethodImpl(MethodImplOptions.NoInlining)] set { fedId = value; }
		}

		/// <summary>
		/// Sent as serverType in the handshake that OpenAsync builds. Changing it afterwards does
		/// not change a handshake already sent.
		/// </summary>
		private string serverType;
		[Browsable(true)]
		public string ServerType
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set { serverType = value; }
		}

		private bool paused;
		public bool Paused { [MethodImpl(MethodImplOptions.NoInlining)] private set { paused = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return paused; } }

		private AlertListener alertListener;

		/// <summary>
		/// Null when the control socket is not an ITcpSocket.
		/// </summary>
		[Browsable(false)]
		public System.Net.EndPoint LocalEndPoint { [MethodImpl(MethodImplOptions.NoInlining)] get { return (controlSocket as ITcpSocket)?.LocalEndPoint; } }
		/// <summary>
		/// ControlSocketDisconnected puts this in its message and writes "the peer" when it is
		/// null.
		/// </summary>
		[Browsable(false)]
		public System.Net.EndPoint RemoteEndPoint { [MethodImpl(MethodImplOptions.NoInlining)] get { return (controlSocket as ITcpSocket)?.RemoteEndPoint; } }
		public long Timestamp { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public long RTT { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		public int ActionPhaseRTT { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		public int AvgActionPhaseRTT { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public int PingRetryCount { [MethodImpl(MethodImplOptions.NoInlining)] set; get; }
		public long LastServerTimeDelta { [MethodImpl(MethodImplOptions.NoInlining)] set; get; }
        public string ServerClientId;
        public string ServerDlcSlot;
		private int RTTAccumulator;
		private long RTTAccumulatorTimeStamp;
		private int RTTSamplesAccum;
		private int rttSampleIndex;
		private long[] RTTSamples = new long[60];

		private bool slowFrame;
		private TimeSpan highDeltaTime;
		private DateTime lastUpdateTime;

		public DateTime ServerTime { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public DateTime CurrentTime { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public int SimulateCheatDeltaTimeSeconds { [MethodImpl(MethodImplOptions.NoInlining)] set; get; }

		public int ChannelFallbackTimeout { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		private DateTime ChannelFallbackStartTime;

		/// <summary>
		/// May be null, because the first constructor passes null; the constructor checks for null
		/// before reading the timeout.
		/// </summary>
		private ClientSettings settings;
		[Browsable(false)]
		private ClientSettings Settings { [MethodImpl(MethodImplOptions.NoInlining)] set { settings = value; } }

		public Ixtarex.LogContext LocalLogContext { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		public Ixtarex.LogContext LogContext { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		#endregion

		#region Events

		/// <summary>
		/// Data is an ArraySegment, so handlers read Count bytes of its Array starting at its
		/// Offset, not the whole array.
		/// </summary>
		public class DataReceivedEventArgs : EventArgs
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public DataReceivedEventArgs(IChannel channel, ArraySegment<byte> data)
			{
				Channel = channel;
				Data = data;
			}

			public IChannel Channel { [MethodImpl(MethodImplOptions.NoInlining)] private set; get; }
			public ArraySegment<byte> Data { [MethodImpl(MethodImplOptions.NoInlining)] private set; get; }
		}

		/// <summary>
		/// The add and remove accessors go to onDataReceived, which channel_DataReceived raises
		/// with this connection as the sender.
		/// </summary>
		public event EventHandler<DataReceivedEventArgs> DataReceived
		{
			[MethodImpl(MethodImplOptions.NoInlining)] add
			{
				onDataReceived += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)] remove
			{
				onDataReceived -= value;
			}
		}
		private EventHandler<DataReceivedEventArgs> onDataReceived;
		/// <summary>
		/// Arguments are the sender, the state left and the state reached. It is raised only when
		/// the value changes.
		/// </summary>
		public event Action<object, ConnectionState, ConnectionState> StateChanged;
		/// <summary>
		/// Raised for every control message that parses as JSON, before its type is checked,
		/// including messages of unknown or missing type.
		/// </summary>
		public event EventHandler<JObject> ControlMessageReceived;
		/// <summary>
		/// Raised by CloseOnError once Close has run.
		/// </summary>
		public event EventHandler<Exception> ConnectionFailed;
		public event EventHandler RetryPingReachedWarningLimit;

		#endregion

		#region Control Message Delegates

		/// <summary>
		/// Handlers keyed by request name text. Each name can hold several handlers, and every
		/// access locks the dictionary itself.
		/// </summary>
		private Dictionary<string, List<ControlMessageDelegate>> ControlMessagesDelegates = new Dictionary<string, List<ControlMessageDelegate>>();

		private Dictionary<string, List<ControlMessagePostProcessDelegate>> ControlMessagePostProcessDelegates = new Dictionary<string, List<ControlMessagePostProcessDelegate>>();

		#endregion

		#region Public Methods

		/// <summary>
		/// Passes null settings, so DefaultTimeout falls back to DefaultControlRequestTimeoutMS.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Connection(IEnetSocketOwner owner, ISocket controlSocket, AuthenticationComponent authentication, Credential credential, Credential fedId, string serverType, IControlMessagePostProcessor postProcessor = null)
			: this(owner, controlSocket, authentication, credential, fedId, serverType, null, postProcessor)
		{

		}

		/// <summary>
		/// Fields are set first, and Open comes last. The connection therefore leaves the
		/// constructor in Handshaking with its control channel built, and OpenAsync has still to be
		/// awaited before it is Opened.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Connection(IEnetSocketOwner owner, ISocket controlSocket, AuthenticationComponent authentication, Credential credential, Credential fedId, string serverType, ClientSettings settings, IControlMessagePostProcessor postProcessor = null)
		{
			Owner = owner;
			Authentication = authentication;
			Credential = credential;
			this.fedId = fedId;
			this.serverType = serverType;
			this.settings = settings;
			this.postProcessor = postProcessor;
			// The cast with as yields null for an owner that is not a Component.
			World = (owner as Component)?.World;
			// For example, a DefaultControlRequestTimeout of 5000 gives 5000, while 0, a negative
			// value or null settings give DefaultControlRequestTimeoutMS.
			DefaultTimeout = settings != null && settings.DefaultControlRequestTimeout > 0 ? settings.DefaultControlRequestTimeout : DefaultControlRequestTimeoutMS;
			cancellationTokenSource = new CancellationTokenSource();
			Open(controlSocket);
		}

		/// <summary>
		/// Sockets is copied to an array first, so a socket update that adds or removes sockets
		/// does not break the loop.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update()
		{
			// Each socket sends what is queued and hands on what it received; then requests left
			// unanswered past their time fail.
			foreach (var socket in Sockets.ToArray())
				socket.Update();
			FailTimedOutRequests();
		}

		/// <summary>
		/// Cancels any earlier ping token source before making a new one, so only one is live at a
		/// time. StopPing cancels it and clears it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StartPing(int delay, int maxRetries, int slowFrameThreshold)
		{
			if (PingCancellationTokenSource != null)
			{
				PingCancellationTokenSource.Cancel();
			}

			PingCancellationTokenSource = new CancellationTokenSource();

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopPing()
		{
			if (PingCancellationTokenSource != null)
			{
				PingCancellationTokenSource.Cancel();
				PingCancellationTokenSource = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StartAlerts()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StopAlerts()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CheckSlowFrame()
		{
		}


		/// <summary>
		/// Returns when the connection was initialized and ready to start sending messages.
		/// </summary>
		/// <exception cref="IOException">Thrown when connection cannot be established or timed-out.</exception>
		public async Task OpenAsync(CancellationToken ct)
		{
			// The handshake tells the server this program's version; a server that refuses it
			// answers with an error, which ends here as an exception, and the connection closes.
			var data = new JObject
			{
				{ "version", GameApplication.Instance?.Version },
				{ "serverType", serverType },
			};
			// A failure of any kind, including cancellation through ct, closes the connection, and
			// throw; passes the same exception on with its stack.
			try
			{
				await SendRequestAsync(RequestName.Handshake.ToString(), data, ct);
			}
			catch (Exception)
			{
				Close();
				throw;
			}
			// Reached only when the handshake request completed without throwing.
			State = ConnectionState.Opened;
		}

		/// <param name="controlSocket">Control socket.</param>
		/// <exception cref="Exception">Same as in OpenAsync.</exception>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Open(ISocket controlSocket)
		{
			// The control socket is also listed in Sockets, so Update drives it and CloseSockets
			// closes it.
			this.controlSocket = controlSocket;
			Sockets.Add(controlSocket);
			// Losing the control socket ends the whole connection through
			// ControlSocketDisconnected.
			controlSocket.Disconnected += ControlSocketDisconnected;
			controlSocket.DisconnectionDetected += ControlSocketDisconnectionDetected;
			// Only a TCP control socket delivers control messages here; other socket kinds get no
			// control message handler.
			var tcpSocket = controlSocket as ITcpSocket;
			if (tcpSocket != null)
				tcpSocket.ControlMessageReceived += Connection_ControlMessageReceived;
			// Data goes over the control socket as well, on the control channel.
			ControlChannel = new Channel(ControlChannelId, controlSocket, this);
			AddChannel(ControlChannel);
			// Resetting the receive time makes idle time count from the opening of the connection.
			LastReceivedMsgTime = DateTime.UtcNow;
			State = ConnectionState.Handshaking;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Close()
		{
			// An open connection tells its peer it goes; what is queued goes out as the sockets
			// close.
			if (state == ConnectionState.Closed)
				return;
			// The peer is told only while Opened or Handshaking. A second Close made while already
			// Closing sends nothing but still closes the sockets and calls OnClosed again.
			if (state == ConnectionState.Opened || state == ConnectionState.Handshaking)
				SendControlMessage(MessageType.Request, RequestName.CloseConnection.ToString(), NextRequestId(), new JObject());
			// The state becomes Closing before the sockets close, so a Disconnected event raised
			// by closing them hits ControlSocketDisconnected's early return instead of reporting a
			// lost connection.
			State = ConnectionState.Closing;
			CloseSockets();
			// The exception marks the close as deliberate, unlike the ConnectionException that
			// ControlSocketDisconnected passes.
			OnClosed(new ControlRequestCanceledException("The connection was closed."));
		}

		/// <summary>
		/// Writes an error object with code and message under Jsonify.Error, replacing any error
		/// already in jo.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BuildJObjectFromException( JObject jo, Exception exception)
		{
			var error = new JObject
			{
				{ "code", ErrorCode(exception) },
				{ "message", exception.Message },
			};
			// A version mismatch adds both full versions; a missing version is written as a JSON
			// null.
			var versionException = exception as ClientGameVersionIsGreaterThanServerGameVersionException;
			if (versionException != null)
			{
				error["clientVersion"] = versionException.ClientVersion?.FullVersion;
				error["serverVersion"] = versionException.ServerVersion?.FullVersion;
			}
			jo[Jsonify.Error] = error;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseSockets()
		{
			// The loop runs over a copy, and Clear comes after it, so Update finds no sockets once
			// they are closed.
			foreach (var socket in Sockets.ToArray())
				socket.Close();
			Sockets.Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RegisterControlMessageDelegate(RequestName request, ControlMessageDelegate controlMessageDelegate)
		{
			RegisterControlMessageDelegate(request.ToString(), controlMessageDelegate);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RegisterControlMessageDelegate(string request, ControlMessageDelegate controlMessageDelegate)
		{
			// Creates the list for a name on first use. The same delegate registered twice is
			// called twice.
			lock (ControlMessagesDelegates)
			{
				List<ControlMessageDelegate> delegates;
				if (!ControlMessagesDelegates.TryGetValue(request, out delegates))
					ControlMessagesDelegates[request] = delegates = new List<ControlMessageDelegate>();
				delegates.Add(controlMessageDelegate);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UnRegisterControlMessageDelegate(RequestName request, ControlMessageDelegate controlMessageDelegate)
		{
			UnRegisterControlMessageDelegate(request.ToString(), controlMessageDelegate);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UnRegisterControlMessageDelegate(string request, ControlMessageDelegate controlMessageDelegate)
		{
			// An unknown name does nothing. List.Remove takes out only the first match, and an
			// emptied list stays in the table.
			lock (ControlMessagesDelegates)
			{
				List<ControlMessageDelegate> delegates;
				if (ControlMessagesDelegates.TryGetValue(request, out delegates))
					delegates.Remove(controlMessageDelegate);
			}
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RegisterControlMessagePostProcessorDelegate(RequestName request, ControlMessagePostProcessDelegate controlMessageDelegate)
		{
			RegisterControlMessagePostProcessorDelegate(request.ToString(), controlMessageDelegate);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RegisterControlMessagePostProcessorDelegate(string request, ControlMessagePostProcessDelegate controlMessageDelegate)
		{
			// Same scheme as the handler table, with its own lock, so registering and removing
			// handlers and post-processors never block each other.
			lock (ControlMessagePostProcessDelegates)
			{
				List<ControlMessagePostProcessDelegate> delegates;
				if (!ControlMessagePostProcessDelegates.TryGetValue(request, out delegates))
					ControlMessagePostProcessDelegates[request] = delegates = new List<ControlMessagePostProcessDelegate>();
				delegates.Add(controlMessageDelegate);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UnRegisterControlMessagePostProcessorDelegate(RequestName request, ControlMessagePostProcessDelegate controlMessageDelegate)
		{
			UnRegisterControlMessagePostProcessorDelegate(request.ToString(), controlMessageDelegate);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UnRegisterControlMessagePostProcessorDelegate(string request, ControlMessagePostProcessDelegate controlMessageDelegate)
		{
			// As with handlers, an unknown name does nothing, and only the first matching delegate
			// is removed.
			lock (ControlMessagePostProcessDelegates)
			{
				List<ControlMessagePostProcessDelegate> delegates;
				if (ControlMessagePostProcessDelegates.TryGetValue(request, out delegates))
					delegates.Remove(controlMessageDelegate);
			}
		}

		#endregion

		#region Private Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddChannel(IChannel channel)
		{
			// The channel's events are wired as it is listed; RemoveChannel undoes both.
			Channels.Add(channel);
			channel.DataReceived += channel_DataReceived;
			channel.Disconnected += Channel_Disconnected;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Channel_Disconnected(object sender, EventArgs e)
		{
			// The cast with as gives null for a sender that is not a channel, and RemoveChannel
			// then returns at once.
			RemoveChannel(sender as IChannel);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveChannel(IChannel channel)
		{
			// Remove returns false for a channel not in the list, so a repeated Disconnected event
			// does not unhook the handlers a second time.
			if (channel == null || !Channels.Remove(channel))
				return;
			channel.DataReceived -= channel_DataReceived;
			channel.Disconnected -= Channel_Disconnected;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ControlSocketDisconnected(object sender, EventArgs e)
		{
			// The peer went or the socket failed: the connection ends, and what waited for an
			// answer learns the connection was lost. A connection closing on purpose says so
			// itself.
			if (state == ConnectionState.Closed || state == ConnectionState.Closing)
				return;
			// The message carries the remote endpoint when the control socket is a TCP socket;
			// otherwise it says "the peer".
			OnClosed(new ConnectionException("The connection to " + (RemoteEndPoint?.ToString() ?? "the peer") + " was lost."));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ControlSocketDisconnectionDetected(object sender, EventArgs eventArgs)
		{
		}
		#endregion

		#region Channel/Message handling

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void channel_DataReceived(object sender, ItemEventArgs<ArraySegment<byte>> e)
		{
			// Any data on any channel counts as traffic for LastReceivedMsgTime.
			LastReceivedMsgTime = DateTime.UtcNow;
			// The direct cast throws InvalidCastException if the sender is not an IChannel.
			onDataReceived?.Invoke(this, new DataReceivedEventArgs((IChannel)sender, e.Item));
		}

		#endregion

		#region Reinitialization of Connection

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CloseOnError(Exception e)
		{
			// The peer is told why, then the connection closes and reports the failure.
			var message = new JObject();
			BuildJObjectFromException(message, e);
			// ServerError goes as a plain Message with id 0, sent before Close because Close shuts
			// the sockets.
			if (state == ConnectionState.Opened || state == ConnectionState.Handshaking)
				SendControlMessage(MessageType.Message, RequestName.ServerError.ToString(), 0, message);
			Close();
			// Raised after Close, so handlers run once the sockets are closed.
			ConnectionFailed?.Invoke(this, e);
		}

		#endregion

		#region Ping / Pong

		#region Variables

		private CancellationTokenSource PingCancellationTokenSource;

		/// <summary>
		/// Timestamp for last server -> client message (any message)
		/// </summary>
		public DateTime LastReceivedMsgTime { [MethodImpl(MethodImplOptions.NoInlining)] private set; get; }

		public TimeSpan FromLastReceivedMsg { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		#endregion

		#region Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Connection_ControlMessageReceived(object sender, ItemEventArgs<ArraySegment<byte>> eventArgs)
		{
			LastReceivedMsgTime = DateTime.UtcNow;
			// The bytes are decoded as UTF-8 from the segment's own range. Text that is not valid
			// JSON, or not a JSON object, makes JObject.Parse throw here, before any event is
			// raised.
			var message = JObject.Parse(System.Text.Encoding.UTF8.GetString(eventArgs.Item.Array, eventArgs.Item.Offset, eventArgs.Item.Count));
			ControlMessageReceived?.Invoke(this, message);
			MessageType type;
			// A missing Type gives null, and the parse fails, so the method returns. Enum.TryParse
			// also takes digits: "2" parses as Reply, while "7" parses to a value that matches
			// neither branch and is dropped.
			if (!Enum.TryParse((string)message[Jsonify.Type], out type))
				return;
			if (type == MessageType.Reply)
				CompleteRequest(message);
			else if (type == MessageType.Request)
				HandleRequest(message);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AlertListener_AlertReceived(object sender, Alert e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateRTT(JObject request, JObject reply, long milliseconds)
		{
		}
		#endregion

		#endregion

		#endregion

		/// <summary>
		/// Names the messaging session (its provider) that a connection serves; a connection event
		/// sent by one tells the listeners which session it is for.
		/// </summary>
		public class ProviderInfo
		{
			public MessagingSessionComponent provider;
		}
	}
}
