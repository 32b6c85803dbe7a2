using System.Collections.Generic;
using System;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Ixtarex.DeltaDNA;
using System.Diagnostics;
using Ixtarex.Engine.UI.Diagnostics;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game
{
	/// <summary>
    /// Game specific implementation of the ClientComponent.
    /// This component handles searching multiplayer game in matchmaking and create a room on servers with the same region region as the client
    /// if can not found any.
    /// Will also sort the room invitation from a friend comming from different region and present the user if they want to quit or not
    /// to join.
    /// Additionally it Keep the client connected to the server while is game playing, monitoring the network connection and try
    /// to reconnect when client reconnect to live or switch network.
    /// </summary>
    [Component("Multiplayer/Client Component", false)]
    [Scriptable]
    public partial class GameClientComponent : ClientComponent, IFastAccess
	{
        /// <summary>
        /// Static, so the debug toggle ShowHackPopup affects every instance of the component at
        /// once.
        /// </summary>
        private static bool showHackPopup;
        /// <summary>
        /// Sender of the group play invite currently pending. It is static and shared by all
        /// instances. A non-empty value makes both CanReceiveInvite and CanAcceptInvite refuse new
        /// invites. It is set when an invite is shown and cleared when the auto-decline countdown
        /// runs out.
        /// </summary>
        private static string friendFedId;
        /// <summary>
        /// Reset to 0 at the start of every NativeLaunchGame call.
        /// </summary>
        private int launchGameRetryCount;
        /// <summary>
        /// Prepended to bot ids by the coop bot requests, so botId "7" is sent as "bot_7". The
        /// custom moba bot requests send the id unchanged.
        /// </summary>
        public const string BOT_PREFIX = "bot_";
        private bool isUpdatingPrivacy;
        #region States Flags

        /// <summary>
        /// Current connection status to servers
        /// </summary>
        public enum ClientConnectedState
        {
            Unknown, // Initial state
            Connected, // Connected to both TS and GS
            Paused, // Disconnected by the system (when game goes to background for example)
            TryingToReachServer, // Reconnecting to TS without any information regarding network availability
            Reconnecting, // Reconnecting to a server after detecting that the network was available (TS or GS)
            Disconnected // Disconnected because of an error or a player action (quitting multiplayer for example)
        }

        /// <summary>
        /// Written only through the private ConnectedState setter.
        /// </summary>
        private ClientConnectedState connectedState;

        // Change connection state to the new given one
        public ClientConnectedState ConnectedState
        {
            get
            {
                return connectedState;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                connectedState = value;
            }
        }

        private string connectionStateInfo;
        #endregion

        private DebugDisplayComponent debugDisplayCmp;
        private bool connectingToServer;
        private bool reconnectingToServer;
        private bool showingErrorPopup;

        // Transaction server from the client environment
        public static string TS
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        // Game server from the datacenter of this user
        public static string GS
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// The id of the GS this client is connected or connecting to
        /// </summary>
        [Category("Servers"), Choice("Server_Names")]
        public string GameplayServerId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Read-only view of reconnectingToServer; callers cannot change it through this property.
        /// </summary>
        public bool ReconnectingToServer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return reconnectingToServer;
            }
        }

        // Class that hold data received by OnRoomInfoUpdate.
        public class UIRoomInfo
        {
            private Room room;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public UIRoomInfo (Room _room, World world)
			{
            }

			public bool IsValid
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get;
			}

			public string roomId
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get;
			}

			public string owner
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get;
			}

			public string ownerFedId
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get;
			}

			public string map
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get;
			}

			// Maximum number of players allowed in the Room
			public int capacity
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get;
			}

			public int count
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get;
			}

			public List<RoomUser> roomMembers
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get;
			}

			public string codeId
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get;
			}

			public string clan
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get;
			}

			public bool clanOnly
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get;
			}
		}

		public event EventHandler<List<UIRoomInfo>> OnRoomListReady;

		// Fired when a match was launched
		public event EventHandler<UIRoomInfo> OnAutomatchJoined;

		public event EventHandler<UIRoomInfo> OnRoomCreated;

		public event EventHandler<UIRoomInfo> OnRoomJoined;

		public event EventHandler<UIRoomInfo> OnRoomReady;

		// Fired when there was an error with the room like the game restarted after being disconnect
		public event EventHandler<UIRoomInfo> OnRoomError;

		public event EventHandler OnWaitingForReady;

		public event EventHandler<bool> WaitingForReadyStateChanged;

		// something went wrong with matching make. reload the level for game stays usable
		public event EventHandler<GameMode> StartReloadMultiplayerLevel;

		// A reconnection needs to be initiated
		public event EventHandler StartReconnectionToMultiplayerServer;

		public event EventHandler StartGameServerConnection;

		#region Debug Properties
		// Capacity of the room created if no rooms available
		public int PrivateMatchRoomCapacity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                privateMatchRoomCapacity = value;
            }
		}

        int privateMatchRoomCapacity;
        
		// Does not listen to ping in the loading screen or client reconnection attempt.
		public bool AllowReconnection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Only disabling is logged; enabling is silent.
                allowReconnection = value;
                if (!allowReconnection)
                    Log.Info("Disabling Reconnection; ", "Multiplayer");
            }
		}

        bool allowReconnection;

		// If set the exception will be sent as the reason for the last connection error
		public string LastRequestExeption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                lastRequestException = value;
            }
		}

        string lastRequestException;

		// If set in AuthenticationFinished, if it's true, the client will ask to host in 
		// AuthComponent_MsgDataEvent and will no longer send control messages to the server
		public bool IsOptionalUpdate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isOptionalUpdate = value;
            }
		}

        bool isOptionalUpdate;

		// True initially, makes errors timeout silently
		public bool IsLinkingProfiles
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isLinkingProfiles = value;
            }
		}

        bool isLinkingProfiles;

		#endregion

		public bool IsInMultiplayerGame
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Every mode except Story counts as multiplayer here, including CinkEvent,
                // SupremacyEvent and RaceEvent. CanReceiveInvite treats those three modes as free
                // to receive invites.
                return currentGameMode != GameMode.Scenario;
            }
		}

		public GameMode CurrentGameMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // ResetGroupPlay runs only on an actual change, so assigning the current mode
                // again keeps the group play state.
                if (currentGameMode != value)
                {
                    currentGameMode = value;
                    ResetGroupPlay();
                }
            }
		}

		public Difficulty MultiplayerDifficulty
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                multiplayerDifficulty = value;
            }
		}

		public LobbyType CurrentLobbyType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                currentLobbyType = value;
            }
		}

		/// <summary>
		/// In milliseconds: 2000 is two seconds.
		/// </summary>
		const int delayToDetectInternetConnectionMS = 2000;

		public string ClientIdVersion
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string ServerClientIdVersion
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		private GameMode currentGameMode;
		private Difficulty multiplayerDifficulty;
		private LobbyType currentLobbyType;

		private string dlcSlot;

        public string DlcSlot
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return dlcSlot;
            }
        }

        GameMatchmakingComponent gameMatchmaking;

        public GameMatchmakingComponent GameMatchmaking
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                gameMatchmaking = value;
            }
		}

		/// <summary>
		/// In seconds, as picked from DebugMatchmakingDelayValues.
		/// </summary>
		private static int debugMatchmakingDelay;

		CancellationTokenSource WatingForReadyLoopCancellationTokenSource;
		/// <summary>
		/// Raised by StopWatingForReadyLoop and QuitMultiplayerLobby. Neither of them cancels
		/// WatingForReadyLoopCancellationTokenSource.
		/// </summary>
		bool waitingForReadyLoopStopped;

		#region Load

		/// <summary>
		/// Listen to Connection events
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		override public void OnStart()
		{
			// The matchmaking beside the client, unless the server handed one on.
			gameMatchmaking = gameMatchmaking ?? GameObject.GetComponent<GameMatchmakingComponent>();
			World.AppResumed += World_EnterForeground;
			gameMatchmaking.matchingResultReceived += GameMatchmaking_matchingResultReceived;
			gameMatchmaking.LobbyStateChanged += GameMatchmaking_LobbyStateChanged;
			// The game's client starts with the game, before the player's login has a session.
			Authentication?.Session?.Federation.DatacenterChanged += Federation_DatacenterChanged;
			if (InboxComponent.Instance != null)
			{
				InboxComponent.Instance.GroupPlayInvitationReceived += InboxComponent_GroupPlayInvitationReceived;
				InboxComponent.Instance.GroupPlayInvitationAnswerReceived += InboxComponent_GroupPlayInvitationAnswerReceived;
			}
		}

		/// <summary>
		/// Cancel pending reconnection on application quit or game equit
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GameClientComponent_HardReloadTriggered(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The matchmaker found the player's match room: the automatch connects to the room's game server, at the
		/// address the room gives.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GameMatchmaking_matchingResultReceived(object sender, Room room)
		{
			currentAutomatchState = AutoMatchState.ConnectingToLobby;
			CurrentClientLink.Room = room;
			StartGameServerConnection?.Invoke(this, EventArgs.Empty);
			ConnectLink(CurrentClientLink);
		}

		/// <summary>
		/// Handle what happen when the automat state change
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GameMatchmaking_LobbyStateChanged(object sender, GameMatchmakingComponent.MultiplayerLobbyState e)
		{
		}

		#endregion

		/// <summary>
		/// Use to log debug info when the level is reloaded after beeing killed or not found
		/// </summary>
		public static Dictionary<string, object> DebugMatchmakingDelayValues
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Values are seconds: "Min 10" is 60 * 10 = 600 and "Min120" is 60 * 120 = 7200. A
				// new dictionary is built on every read, so a caller that edits it changes nothing
				// shared.
				return new Dictionary<string, object>() { { "No Delay", 0 }, { "Min 10", 60 * 10 }, { "Min 20", 60 * 20 }, { "Min 30", 60 * 30 }, { "Min 60", 60 * 60 }, { "Min120", 60 * 120 } };
			}
		}

		[Debug("Multiplayer"), MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetMatchmakingDelay([DebugMethodParam("DebugMatchmakingDelayValues")] int delay)
		{
			DebugMatchmakingDelay = delay;
		}

		public static int DebugMatchmakingDelay
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				debugMatchmakingDelay = value;
			}
		}

		[Debug("Multiplayer")]
		public static bool EnableTsInMatchMaking
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Inverted: enabling the transaction server in matchmaking clears the exclusion
				// flag. This property and EnableTransactionServerInMatchmaking write the same
				// static flag, so the last write wins.
				MultiplayerComponent.PrivatelyExcludeTransactionServer = !value;
			}
		}

		public bool EnableTransactionServerInMatchmaking
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				MultiplayerComponent.PrivatelyExcludeTransactionServer = !value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopWatingForReadyLoop()
		{
			// Only raises the flag; no token is cancelled here.
			waitingForReadyLoopStopped = true;
		}

		CancellationTokenSource getAutomatchRoomInfoCancellationTokenSource;

		bool isCheckTSConnectionTaskRunning;

		bool socketError;
		JToken lastRoomInfo;
		JToken lastRoomUser;
		string lastUserFaction;

		#region Error Handling

		/// <summary>
		/// Currently handle APP version mismatch and configuration problem
		/// for the authentication and configuration components
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		async void OnUpgradeRequired(object sender, EventArgs e)
        {
			// The chat window closes before the version error is raised.
			CloseChatWindow();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		override public void OnStop()
		{
			// These removals must mirror the subscriptions made when the component starts.
			// Removing a handler that was never added leaves a C# event unchanged.
			World.AppResumed -= World_EnterForeground;
			// gameMatchmaking is dereferenced without a check, so OnStop needs GameMatchmaking to
			// have been set.
			gameMatchmaking.matchingResultReceived -= GameMatchmaking_matchingResultReceived;
			gameMatchmaking.LobbyStateChanged -= GameMatchmaking_LobbyStateChanged;
			Authentication?.Session?.Federation.DatacenterChanged -= Federation_DatacenterChanged;
			if (InboxComponent.Instance != null)
			{
				InboxComponent.Instance.GroupPlayInvitationReceived -= InboxComponent_GroupPlayInvitationReceived;
				InboxComponent.Instance.GroupPlayInvitationAnswerReceived -= InboxComponent_GroupPlayInvitationAnswerReceived;
			}
		}

		/// <summary>
		/// Authentication error can be an outdated server, app version mismatch, an invalid
		/// offlien token or an invalide connection token
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		async void Authentication_OpenSessionFailed(object sender, Exception e)
		{
			// A FedAuthError is handled by its ErrorType. Any other exception goes to the level
			// reload path below.
			if (e is FedAuthError)
			{
				FedAuthError authError = e as FedAuthError;
				// A title ban is checked first and, when handled, ends the method with no other
				// handling.
				if (HandleTitleBanned(authError))
				{
					return;
				}
				if (authError.ErrorType == FedAuthError.Type.SERVER_NOT_AVAILABLE)
				{
				}
				else if (authError.ErrorType == FedAuthError.Type.SERVER_NOT_REACHABLE)
				{
					// This changes the error object itself, so anything holding this exception
					// later reads NETWORK_ERROR.
					authError.ErrorType = FedAuthError.Type.NETWORK_ERROR;
					OnNetworkReconnectFailed();
				}
				else if (authError.ErrorType == FedAuthError.Type.APP_VERSION)
				{
				}
				else if (authError.ErrorType == FedAuthError.Type.OFFLINE_TOKEN_EXPIRED)
				{
					// Both offline credentials are emptied before authentication starts again.
					Authentication.ClientOfflineToken = "";
					Authentication.ClientOfflineTokenPass = "";
					StartAuthentication();
				}
				else if (authError.ErrorType == FedAuthError.Type.INVALID_CONNECTION_TOKEN)
				{
					// The type becomes CONNECTION_RESTART before reauthenticating.
					authError.ErrorType = FedAuthError.Type.CONNECTION_RESTART;

					// StartAuthentication below runs whether or not a transaction server is known.
					if (string.IsNullOrEmpty(TS))
					{
						OnNetworkReconnectFailed();
					}

					StartAuthentication();
				}
			}
			else
			{
				// For any other exception, try a transaction to World.NONE. On success, load NONE,
				// then move on to MainMenu only if the current level is "Loading".
				LoadLevelTransactionResult res = await LoadLevelTransactionAsync(World.NONE, null, false);
				if (!res.ServerError)
				{
					World.LoadLevel(World.NONE);

					if (System.IO.Path.GetFileNameWithoutExtension(World.CurrentLevelPath) == "Loading")
					{
						World.LoadLevel("MainMenu");
					}
				}
				else
				{
					// When the transaction fails, the player gets the online error.
					OnOnlineError(e);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnConnectionError(ClientLink link, Exception e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Synchronization_SynchronizationException(Exception e)
		{
			// NotSupportedException ends the online session. Any other synchronization failure
			// triggers a reconnection to the transaction server.
			if (e is NotSupportedException)
			{
				OnOnlineError(e);
			}
			else
			{
				ReconnectToTSFromMultiplayer();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnOnlineError(Exception e)
		{
			// The base handler runs here and again from the DoOnPermissionsSet callback below.
			base.OnOnlineError(e);

			// Set before the "Stress" early return, so that level also ends up Disconnected. It is
			// set again after the level loads.
			ConnectedState = ClientConnectedState.Disconnected;

			// On the "Stress" level nothing after this runs: no datacenter reset, game quit, level
			// load or lobby exit.
			if (System.IO.Path.GetFileNameWithoutExtension(World.CurrentLevelPath) == "Stress")
				return;

			// The datacenter is kept only for a lost connection. Every other error resets it to
			// World.NONE.
			if (e is ConnectionException)
			{
			}
			else
			{
				SetDatacenter(World.NONE);
			}

			bool needToLoadLevel = System.IO.Path.GetFileNameWithoutExtension(World.CurrentLevelPath) != "Initiator";

			// Without an offline token, NONE loads asynchronously and "Loading" synchronously. With
			// an offline token, sync and async are swapped.
			if (string.IsNullOrEmpty(Authentication.ClientOfflineToken))
			{
				World.LoadLevelAsync(World.NONE);
				World.LoadLevel("Loading");
			}
			else
			{
				World.LoadLevel(World.NONE);
				World.LoadLevelAsync("Loading");
			}

			DoOnPermissionsSet(flag => base.OnOnlineError(e));
			ManageConnectionXPs(false);

			ConnectedState = ClientConnectedState.Disconnected;

			// Leave current multiplayer lobby
			QuitMultiplayerLobby();

			// Maintenance popups come last, after the lobby has been left. LGS_GAME_CLOSED uses
			// the same popup with the extra flag set.
			if (e is FedAuthError)
			{
				FedAuthError authError = e as FedAuthError;
				if (authError.ErrorType == FedAuthError.Type.LGS_MAINTENANCE)
				{
					HandleLGSMaintenance();
				}
				else if (authError.ErrorType == FedAuthError.Type.LGS_GAME_CLOSED)
				{
					HandleLGSMaintenance(true);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GameClientComponent_OnlineFailed(object sender, Exception e)
        {
		}

		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetDatacenter(string datacenter)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Federation_DatacenterChanged(object sender, string datacenter)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void World_EnterForeground()
        {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowLoading(bool isLoading, string key)
		{
		}

		#region Server Connection events

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GameClientComponent_Connected(object sender, EventArgs e)
		{
		}

		public Task DLCTask
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		TaskCompletionSource<bool> dlcTaskCompletionSource;

		bool isFirstTime = true;

		bool isFakeOnlineError;

		SharedTask<ResultWithException> reconnectTask;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReconnectToTSFromMultiplayer()
        {
        }

		bool isResumingTS = false;

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResumeConnectionToTS()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public void ForceTSServer(Action failureCallback)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SendResumeTSServer(bool forceResume = false, string levelToLoadOnResume = "", Action failureCallback = null)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SwitchServer()
		{
		}

		/// <summary>
		/// Reset connection information
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		override protected void OnBeginConnectToServer(ClientLink link)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GameClientComponent_BeginConnectToServer(object sender, ClientLink link)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowConnectionError(Exception e, bool isGSError)
		{
		}

		/// <summary>
		/// Null until a control message carrying "processId" is received.
		/// </summary>
		private int? serverProcessId;

		public int? ServerProcessId
		{
			get
			{
				return serverProcessId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				serverProcessId = value;
			}
		}

		/// <summary>
		/// The game server's version, from the control message that carries its "processId".
		/// </summary>
		public string GSVersion { get; private set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void KillProcess(string reason = null, int delay = 100)
		{
		}

		[Debug("online"), MethodImpl(MethodImplOptions.NoInlining)]
		private static void DebugKillProcess()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnLinkConnected(ClientLink link)
		{
		}

		public bool IsCurrentLinkTransactionServer
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public bool IsCurrentLinkGameServer
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void TriggerFakeOnlineError()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DisconnectFromServers()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void ControlMessageReceived(object sender, JObject message, Ixtarex.Engine.Connection.MessageType messageType, string requestName)
		{
			// The base handler sees the message first.
			base.ControlMessageReceived(sender, message, messageType, requestName);
			// A message with "processId" must also carry "gsVersion". The indexer returns null for
			// a missing key, and ToString would then throw.
			if (message.ContainsKey("processId"))
			{
				ServerProcessId = (int)message["processId"];
				GSVersion = message["gsVersion"].ToString();
			}
		}

		private TaskCompletionSource<bool> eveStatusTaskSource;
		bool everBeenConnected;
		bool popupShown;

		DateTime lastConnectTime;

		bool firstTimeInShowEarlyPopup;
		TaskCompletionSource<bool> noInternetTaskSource;

		#endregion

		#region Load

		/// <summary>
		/// The client component that is running, set from its creation to its destruction.
		/// </summary>
		private static GameClientComponent current;

		/// <summary>
		/// The running client component, or null when none was created.
		/// </summary>
		public static GameClientComponent Get()
		{
			return current;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			current = this;
		}

		/// <summary>
		/// Clear events and request
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
			if (current == this)
				current = null;
        }

		#endregion

		#region Debug

		#region Show informative MonoBehaviour OnGUI

		public String ServerClientId;

		private static bool debugInfosShown;

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void ShowDebugInfos(bool doShow)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisplayDebugText()
        {
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
        }

		[Debug("Debug")]
		public static bool ShowHackPopup
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				showHackPopup = value;
			}
		}

		[Debug("Debug"), MethodImpl(MethodImplOptions.NoInlining)]

		public static void TestReconnection()
		{
			if (GameClientComponent.Get() != null)
			{
				// The last argument is true only when an authentication mode other than NONE is
				// set.
				if (GameClientComponent.Get().Authentication.Mode != AuthenticationMode.NONE)
					GameClientComponent.Get().ShowReconnectionUI("Force Reco", false, true);
				else
					GameClientComponent.Get().ShowReconnectionUI("Force Reco", false, false);
			}
		}

		[Debug("Debug"), MethodImpl(MethodImplOptions.NoInlining)]

		public static void SendPing()
		{
			JObject request = new JObject();
			// fedId is sent only when the player profile exists.
			if (PlayerProfileComponent.Instance != null)
				request["fedId"] = PlayerProfileComponent.Instance.FedId.ToString();
			request["name"] = "ping";
			request["login"] = GameClientComponent.Get().Authentication.Mode.ToString();

			request["fed"] = (PlayerProfileComponent.Instance != null) ? PlayerProfileComponent.Instance.FedId.Username : "";
			request["reason"] = "DebugPingManual";

			GameClientComponent.Get().ConnectToServer(TS + "control?name=ping", false, result =>
			{
				// Any failure while reading the reply is swallowed, so the callback never throws.
				try
				{
					if (result is Newtonsoft.Json.Linq.JObject)
					{
						var JO = result as Newtonsoft.Json.Linq.JObject;
						if (JO.ContainsKey("serverTime"))
						{
							Ixtarex.Log.Info("Ping: server time " + JO["serverTime"], "Debug");
						}
					}
				}
				catch (Exception)
				{
				}
			}, null, DateTime.Now, null, request, "control", true);
		}

		[Debug("Debug"), MethodImpl(MethodImplOptions.NoInlining)]

		public static void ReconnectOnce()
		{
			if (GameClientComponent.Get() == null)
				return;

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CheckLifesign()
		{
			// Logging only; any exception is swallowed.
			try
			{
			}
			catch (Exception) {}
		}

		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnPostUpdate()
		{
			Authentication?.Session?.UpdateCache();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnDeactivate()
        {
            Authentication?.Session?.Close();
		}

		#region MigUI Popup

		/// <summary>
		/// Popup to atrract the player attention if detect a hack on the server
		/// Telling the player to leave the multiplayer mode
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnUserBanned(object sender, BannedFrom e)
		{
			ShowBanMessage(e);
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowBanMessage(BannedFrom from)
		{
			string msg = World.Localization.Get("Online_Popup_BANNED1");
			// With no ban info, the message is the generic BANNED1 text alone.
			if (from != null)
			{
				{
					// BannedFrom carries no duration, so the Unknown-duration 2a text is used.
					msg += World.Localization.Get("Online_Popup_BANNED2a");
					if (!string.IsNullOrEmpty(from.TextId))
					{
						// The reason goes on its own line after the localized label.
						msg += " " + World.Localization.Get("HackSuspendReason") + "\n" + from.TextId;
					}
				}
			}
			ShowBanPopup(msg, confirm =>
			{
				// Runs for either answer; the confirm value is not checked.
				ConnectedState = ClientConnectedState.Disconnected;
				// ONLINE reopens the session with a forced offline reset, and OFFLINE restarts MIG
				// authentication. Any other mode does neither. The online call is not awaited.
				if (Authentication.Mode == AuthenticationMode.ONLINE)
				{
					StartAuthentication();
				}
				else if (Authentication.Mode == AuthenticationMode.OFFLINE)
				{
					StartAuthentication();
				}
				// Group play and panel caches are reset only when the ban is handled on MainMenu.
				if (System.IO.Path.GetFileNameWithoutExtension(World.CurrentLevelPath) == "MainMenu")
				{
					ResetGroupPlay();
				}
				// Then the MainMenu loads.
				World.LoadLevel("MainMenu");
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ShowBanPopup(string msg, Action<bool> action)
		{
			// After the answer, the lobby is left before the caller's action runs.
			HudComponent hudComponent = HudComponent.Get();
			hudComponent.AskConfirmationPopup(msg, null, confirm =>
			{
				QuitMultiplayerLobby();
				action(confirm);
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowUpdatePopup(string type, Action<bool> action)
		{
			HudComponent hudComponent = HudComponent.Get();
			// The lobby is left before the caller's action runs.
			hudComponent.AskConfirmationPopup("CinkPopup_SALE1", null, confirm =>
			{
				QuitMultiplayerLobby();
				action(confirm);
			});
		}
		#endregion

		#region External
		[Verb]
		[MethodImpl(MethodImplOptions.NoInlining)]
        public void StopMatchmaking()
		{
		}

		private static string ReadyAttribute;

		CancellationTokenSource matchmakingCancellationToken;

		private static bool useLocalRemoteServer;
		private static bool overrideMatchmakingServerId;
		private static bool testReconnect;

		[Debug("Multiplayer")]
		public static bool UseLocalRemoteServer
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Writes MultiplayerComponent's flag, not the static field useLocalRemoteServer of
				// this class.
				MultiplayerComponent.UseLocalRemoteServer = value;
			}
		}

		[Debug("Multiplayer")]
		public static bool OverrideMatchmakingServerId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Writes MultiplayerComponent's flag, not the static field
				// overrideMatchmakingServerId of this class.
				MultiplayerComponent.OverrideMatchmakingServerId = value;
			}
		}

		[Debug("Multiplayer")]
		public static bool TestReconnect
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				testReconnect = value;
			}
		}
		#endregion

		#region MOBA
		//UI Handlers

		public enum AutoMatchState
		{
			None,
			Matchmaking,
			ConnectingToLobby,
			MatchJoined,
		}

		public enum CustomRequestName
		{
			/// <summary>
			/// Numbering starts at 14, so the members that follow are 15 to 18:
			/// ReconnectionCompleted 15, KickFromServer 16, ServerFull 17, StartMatchError 18.
			/// Inserting a member shifts every value after it.
			/// </summary>
			LobbyUpdated = 14,
			ReconnectionCompleted,
			KickFromServer,
			ServerFull,
			StartMatchError,
		}

		private AutoMatchState currentAutomatchState;

		public event EventHandler<string> ClientMobaInteractionEvent;

		bool isLaunchingGame;

		public int MultiplayerCharacter;
		public string MultiplayerSelectedHeroId;
		public int MultiplayerSelectedUniqueHeroId;
		public int MultiplayerSelectedHeroLevel;
		public int MultiplayerSelectedHeroStar;
		public string MobaTeamName;
		public string MobaAvatarHeroId;

		/// <summary>
		/// Set by JoinGroupPlayTeamRoom and cleared by QuitMultiplayerLobby.
		/// </summary>
		private bool hasJoinedTeamRoom;

		private static int LabelId;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StartGetAutomatchRoomInfo()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopGetAutomatchRoomInfo()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public void CoopEventNotAvailable()
		{
			MultiplayerComponent multiplayerComponent = MultiplayerComponent.Get();
			JObject req = new JObject();
			req["event"] = "EventNotAvailable";
			// No callback is passed, so any reply is ignored.
			_ = multiplayerComponent.SendRequestAsync(req, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void NativeLaunchGame()
		{
			launchGameRetryCount = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void NativeOnStartMatch()
		{
			// A fresh source for each match start; this is the one QuitMultiplayerLobby cancels.
			// An earlier source is replaced here without being cancelled.
			matchmakingCancellationToken = new CancellationTokenSource();
			gameMatchmaking.OnStartMatch();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public async void NativeStopAutomatch(bool resetGroupPlay = true, bool isUserAction = false)
		{
			// With resetGroupPlay, the matchmaking stop happens inside QuitMultiplayerLobby, which
			// calls back here with false.
			if (resetGroupPlay)
			{
				ResetGroupPlay();
				QuitMultiplayerLobby(isUserAction);
			}
			else
			{
				gameMatchmaking.CancelMatchmaking(isUserAction);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void NativeMarkAs(UserLobbyState state)
		{
			gameMatchmaking.MyLobbyState = state;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void QuitMultiplayerLobby(bool isUserAction = false)
		{
			// Order: stop flag, cancel the match token, drop error handlers, reset the failure
			// reason, then stop automatch.
			waitingForReadyLoopStopped = true;
			// The IsCancellationRequested check means repeated quits cancel the token only once.
			if (matchmakingCancellationToken != null && !matchmakingCancellationToken.IsCancellationRequested)
			{
				matchmakingCancellationToken.Cancel();
			}
			UnregisterErrorsHandling();
			ResetConnectionFailureReason();
			// Must pass false, because true would call ResetGroupPlay and QuitMultiplayerLobby
			// again and recurse.
			NativeStopAutomatch(false, isUserAction);
			hasJoinedTeamRoom = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void NativeSetMobaChampion(int uniqueId, string heroId)
		{
			gameMatchmaking.NativeSetMobaChampion(uniqueId, heroId);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void NativeSetMobaTeam(string faction)
        {
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DebugMobaSwitchFaction(string newFaction)
		{
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public void NativeSetMobaAvatarHero(string heroId)
		{
			MultiplayerComponent.Get().NativeSetMobaAvatarHero(heroId);
		}

		/// <summary>
		/// During a reconnect process the player can close the app and during the reconnection process
		/// the GS is release do to the inactivity. This watchdog ensure that the player profile is not lock through this connection loss
		/// </summary>
		public bool IsProfileReleaseFromTS
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The watchdog starts only when the value is true and the profile is locked; false
				// has no effect.
				if (value && PlayerProfileComponent.Instance.IsLocked)
					LockProfileWatchdog();
			}
		}


		#endregion

		#region MultiplayerMatchFlow

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StartGS()
		{
		}

		[Scriptable]

		[MethodImpl(MethodImplOptions.NoInlining)]
		public async void StartMultiplayer()
		{
			// Does nothing unless the LoadProjectComponent exists and its game object is active.
			if (LoadProjectComponent == null || !LoadProjectComponent.GameObject.Active)
				return;
			driftCalculatedNegative = false;
			// Starts only from None; calls made during matchmaking or later states are ignored.
			// The state stays None during the waits below.
			if (currentAutomatchState == AutoMatchState.None)
			{
				uint retryCount = 0;
				// Polls for LoadLevelTask every 300 ms and gives up silently after 10 waits (3
				// seconds).
				while(LoadLevelTask == null)
				{
					if (retryCount == 10)
						return;
					retryCount++;
					await Task.Delay(300);
				}
				LoadLevelTransactionResult res = await LoadLevelTask;

				// A failed level load leaves the state at None, so a later call can start again.
				if (res.ServerError)
					return;

				// Set only after the level has loaded without error.
				currentAutomatchState = AutoMatchState.Matchmaking;

				// Reset Matchmaking
				gameMatchmaking.InitMatchmaking();

				// Contact TS for matchmaking with the selected game mode
				gameMatchmaking.OnStart();
			}
		}

		#endregion

		#region GroupPlay

		private bool groupPlayBattleStarted = false;
		private static bool disableInviteCooldown;
		public bool IsGroupPlayBattleStarted { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		/// <summary>
		/// Added because of sony R-59.
		/// Additional check to make sure the model is valid during a teamautomatch event.
		/// </summary>
		public bool EnableClientFixForTeamAutomatchRaceCondition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // An instance setter writing a static field, so the value is shared by all
                // instances.
                enableClientFixForTeamAutomatchRaceCondition = value;
            }
		}
		/// <summary>
		/// Used for debugging
		/// </summary>
		[Debug("Multiplayer")]
		public static bool DisableInviteCooldown
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				disableInviteCooldown = value;
			}
		}

		[Debug("Multiplayer")]
		public static bool EnableRoomNotFoundPopup
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				MultiplayerComponent.EnableRoomNotFoundPopup = value;
			}
		}

		#region Helper methods
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateGroupPlay()
		{
		}

		/// <summary>
		/// Reset the group play cache and the client state
		/// </summary>
		/// <param name="killRoomFirst">whether the room must first be killed before resetting the group play</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResetGroupPlay(bool killRoomFirst = false)
		{
		}
		#endregion

		#region AutoMatch
		[MethodImpl(MethodImplOptions.NoInlining)]
		public async void StartTeamAutomatch(string teamId)
		{
			GroupPlayTeamAutomatchStarted?.Invoke(this, EventArgs.Empty);
			GroupPlayTeamAutomatchFound?.Invoke(this, await CreateTeamMatchRoomAsync(teamId));
		}

		/// <summary>
		/// The team's automatch has started (its match room is being made): the client is
		/// matchmaking from now on, so StartMultiplayer, which starts only from None, is ignored.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StartGroupPlayTeamAutomatch()
		{
			currentAutomatchState = AutoMatchState.Matchmaking;
		}

		/// <summary>
		/// The team's coop-replay automatch has started: the client is matchmaking, as for a team
		/// automatch.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StartGroupPlayCoopReplayAutomatch()
		{
			StartGroupPlayTeamAutomatch();
		}

		/// <summary>
		/// The team goes to the matchmaker as one to replay a coop level, as in StartTeamAutomatch.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public async void StartCoopReplayAutomatch(string teamId)
		{
			GroupPlayCoopReplayAutomatchStarted?.Invoke(this, EventArgs.Empty);
			GroupPlayCoopReplayAutomatchFound?.Invoke(this, await CreateTeamMatchRoomAsync(teamId));
		}

		/// <summary>
		/// The match room the team's last automatch was given, until the program goes to its match: its
		/// game server is at the address the room gives (none for a room no game server registered).
		/// </summary>
		public Room MatchRoom { get; set; }

		/// <summary>
		/// The team goes to the matchmaker as one: the player (under its profile's name) and every friend who
		/// accepted; the match room it is given is kept (MatchRoom). True when the team opened the match room, which it then
		/// owns.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private async Task<bool> CreateTeamMatchRoomAsync(string teamId)
		{
			Session session = Authentication.Session;
			int joins = 1 + (invitedFriends?.Count(f => f.Status == GroupInviteFriendStatus.Accepted) ?? 0);
			Room room = await session.GetService<MatchmakerService>().CreateClientHostedRoom(gameMatchmaking.ServerType, gameMatchmaking.Automatcher,
				new RoomUser(session.Credential, session.FedId, PlayerProfileComponent.Instance?.PlayerName), joins: joins, team_room_id: teamId, ct: TeamCancellationToken);
			MatchRoom = room;
			return room.MemberCount == joins;
		}
		#endregion
        #endregion

		static Dictionary<FastTokenKey, int> __FastAccessMap;

		[MethodImpl(MethodImplOptions.NoInlining)]
        static GameClientComponent()
        {
			// Each value is the int token that IFastAccess.SetFastValue receives for that key.
			// Keys are the Servers category and the events of this class. Changing a number or a
			// name changes what a token addresses.
			__FastAccessMap = new Dictionary<FastTokenKey, int>() { { new FastTokenKey("Servers", -1), 0 }, { new FastTokenKey("OnRoomListReady", -1), 1 }, { new FastTokenKey("OnAutomatchJoined", -1), 2 }, { new FastTokenKey("OnRoomCreated", -1), 3 }, { new FastTokenKey("OnRoomJoined", -1), 4 }, { new FastTokenKey("OnRoomReady", -1), 5 }, { new FastTokenKey("OnRoomError", -1), 6 }, { new FastTokenKey("OnWaitingForReady", -1), 7 }, { new FastTokenKey("WaitingForReadyStateChanged", -1), 8 }, { new FastTokenKey("StartReloadMultiplayerLevel", -1), 9 }, { new FastTokenKey("StartReconnectionToMultiplayerServer", -1), 10 }, { new FastTokenKey("StartGameServerConnection", -1), 11 }, { new FastTokenKey("ClientMobaInteractionEvent", -1), 12 }, { new FastTokenKey("ClearCacheReplayInfo", -1), 13 }, { new FastTokenKey("GroupPlayRoomCreationStarted", -1), 14 }, { new FastTokenKey("GroupPlayRoomCreated", -1), 15 }, { new FastTokenKey("GroupPlayRoomStartJoinMatch", -1), 16 }, { new FastTokenKey("GroupPlayRoomInviteAccepted", -1), 17 }, { new FastTokenKey("GroupPlayRoomInviteReceived", -1), 18 }, { new FastTokenKey("GroupPlayRoomInviteAnswerReceived", -1), 19 }, { new FastTokenKey("GroupPlayRoomInfoUpdate", -1), 20 }, { new FastTokenKey("GroupPlayRoomExit", -1), 21 }, { new FastTokenKey("GroupPlayTeamAutomatchStarted", -1), 22 }, { new FastTokenKey("GroupPlayTeamAutomatchFound", -1), 23 }, { new FastTokenKey("GroupPlayCoopReplayAutomatchStarted", -1), 24 }, { new FastTokenKey("GroupPlayCoopReplayAutomatchFound", -1), 25 }, { new FastTokenKey("GroupPlayRoomError", -1), 26 }, { new FastTokenKey("FriendInteraction", -1), 27 } };
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
