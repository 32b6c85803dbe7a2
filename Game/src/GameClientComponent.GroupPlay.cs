using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using Ixtarex.Logs;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.OnlinePlatform;
using System.Threading;
using Ixtarex.Engine;
using Ixtarex.DeltaDNA;
using System.Runtime.CompilerServices;
using Math = System.Math;

namespace Game
{
    public partial class GameClientComponent
    {
        bool ReconnectingToGS = false;
        public bool WasInMultiplayerGame;
        public bool HasPendingMultiplayerErrorMsg;
        /// <summary>
        /// Defaults to Story, the one mode not counted as multiplayer.
        /// </summary>
        public GameMode PreviousMultiplayerGameMode = GameMode.Scenario;

		#region invites
		/// <summary>
		/// Determine if the client have the rigth to receive game play invite
		/// Should be at true if and only if he is not in a match nor have invite an other friend
		/// </summary>
		private bool CanReceiveInvite
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Unlike CanAcceptInvite, the three event modes count as free here. A team room is
				// also allowed when this player owns it and has no friends queued to invite.
				return
					(currentGameMode == GameMode.Scenario || currentGameMode == GameMode.ChampionEvent || currentGameMode == GameMode.ChampionEvent || currentGameMode == GameMode.ChampionEvent)        //The user should not be in any MP game mode
					&& (string.IsNullOrEmpty(friendFedId))                                                                                                      //The user should have no invite pending
					&& (CurrentGroupPlayTeamRoomID == null || (roomOwnerCanReceiveInvite && (friendsToInvite == null || friendsToInvite.Count == 0)))       //The user should be not have no established team or should be his own room and with no invite pending
					&& HasPendingMultiplayerErrorMsg == false;                                                                                               //The user should be not have a disconnection error off line
			}
		}

		public bool CanAcceptInvite
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (true)
				{
					// Only Story passes, so event modes refuse here even though CanReceiveInvite
					// lets them through.
					if (currentGameMode != GameMode.Scenario)
					{
						Log.Info("invite refused from : " + friendFedId + " where I in  multiplayer mode", "Multiplayer");
						return false;
					}
					if (!string.IsNullOrEmpty(friendFedId))
					{
						Log.Info("invite refused from : " + friendFedId + " where I already have a mp invite from : " + friendFedId, "Multiplayer");
						return false;
					}
					if (CurrentGroupPlayTeamRoomID != null)
					{
						Log.Info("invite refused from : " + friendFedId + " where I already have pending roomIvite ", "Multiplayer");
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Send a request to TS in order to propagate group play invitations to friends
		/// </summary>
		/// <param name="recipients"> list of recipient for the group play invitations</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Remote(RemoteAttribute.Permission.Owner | RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Owner | RemoteAttribute.Permission.Server, true, false)]
		async void SendGroupPlayInvitations(Credential from, List<InviteFriendInfo> recipients)
		{
			var pp = PlayerProfileComponent.Instance;
			// Read once. Cancellation is checked before each recipient, so it stops the remaining
			// sends but not one already in flight.
			CancellationToken ct = TeamCancellationToken;
			foreach (InviteFriendInfo fedId in recipients)
			{
				if(ct.IsCancellationRequested)
					return;
				JObject messageData = new JObject();
				// One request per recipient, each awaited in list order.
				messageData["split"] = false;
				messageData["groupPlayInvite"] = true;
				messageData["recipient"] = fedId.FriendCredential.Username;

				await MultiplayerComponent.Get().SendRequestAsync(messageData, null);
			}
		}

		/// <summary>
		/// Send a request to TS in order to propagate group play invitations answer to host of the team
		/// </summary>
		/// <param name="from">the Credential of the friend who answer</param>
		/// <param name="recipient">the Credential of the initial inviter of the group</param>
		/// <param name="teamRoomId">the room id to join in case of accept answer</param>
		/// <param name="answerType">the type of answer (Pending = not relevant,Received (status update),Accepted,Declined</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Remote(RemoteAttribute.Permission.Owner, RemoteAttribute.Permission.Server, true, false)]
		void SendGroupPlayInvitationAnswer(Credential from, Credential recipient, string teamRoomId, GroupInviteFriendStatus answerType)
        {
			// The answer goes to the host's inbox, naming the friend who answers by its fedId.
			JObject answerData = new JObject();
			answerData["team"] = teamRoomId;
			answerData["fedId"] = (from.IsMe ? Authentication.Session.FedId : from).FormattedCredential;
			answerData["answer"] = (int)answerType;
			answerData["name"] = PlayerProfileComponent.Instance.PlayerName;
			_ = SendGroupPlayMessage(recipient, nameof(InboxComponent.GroupPlayInvitationAnswerReceived), answerData);
        }

		/// <summary>
		/// Answer form of the invite handlers: the answer data carries the status ("answer") and the inviter's fedId ("recipient")
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void SendGroupPlayInvitationAnswer(Credential? from, Credential? recipient, JObject answerData)
		{
			SendGroupPlayInvitationAnswer(from ?? Credential.Me, recipient ?? new Credential((string)answerData["recipient"]), null, (GroupInviteFriendStatus)(int)answerData["answer"]);
		}

        /// <summary>
        /// Promote a group play invitations messages from the Event notification system of the platform
        /// </summary>
        /// <param name="fedId"> the fedId of the recipient of the invitation</param>
        /// <param name="inviteType">the type of invite</param>
        /// <param name="mode"> the game mode invited to if invite type is mathroom</param>
        /// <param name="isFriend">is the invited players a friend</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PushGroupPlayInvitation(string fedId, GroupInviteType inviteType, GameMode mode, bool isFriend)
        {
			// The friend is invited to the player's team room through its inbox; its answer is awaited.
			Credential friend = new Credential(fedId);
			invitedFriends = invitedFriends ?? new List<InvitedFriendInfo>();
			invitedFriends.Add(new InvitedFriendInfo { FriendCredential = friend, Status = GroupInviteFriendStatus.Pending, InviteGameMode = mode });
			JObject inviteData = new JObject();
			inviteData["team"] = CurrentGroupPlayTeamRoomID;
			inviteData["fedId"] = Authentication.Session.FedId.FormattedCredential;
			inviteData["isFriend"] = isFriend ? 1 : 0;
			inviteData["time"] = groupPlayInviteTimeoutSec;
			inviteData["gameMode"] = (int)mode;
			inviteData["inviteType"] = (int)inviteType;
			inviteData["name"] = PlayerProfileComponent.Instance.PlayerName;
			_ = SendGroupPlayMessage(friend, nameof(InboxComponent.GroupPlayInvitationReceived), inviteData);
        }

        /// <summary>
        /// Recipient side of the group play Invitation Game play payload
        /// Manage the receive invites and popup
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Owner, true, false)]
        async void InboxComponent_GroupPlayInvitationReceived(object sender, JObject messageData)
		{
			// A malformed invite is dropped with no answer, so the inviter gets no decline from
			// this client.
			if (!Utility.ContainsAllKeys(messageData, "from", "template", "date", "data")
				|| !Utility.ContainsAllKeys(messageData["data"], "team", "fedId", "isFriend", "time", "gameMode"))
			{
				Log.Warning("InBoxComponent_GroupPlayInvitationReceived: Bad Format group play invite. A invitation was skipped! Please tell the Server Team if you can reproduce", "Multiplayer");
				Log.Debug(messageData.ToString(), "Multiplayer");
				return;
			}


			bool isInMultiplayer = false;

			// The gameMode value must be an integer; the cast throws otherwise.
			GameMode roomGameMode = (GameMode)(int)messageData["data"]["gameMode"];

			// A player already searching answers DeclineInMoba.
			if (gameMatchmaking.CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.SearchingForMatch)
			{
				JObject answerData = new JObject();
				answerData["answer"] = (int)GroupInviteFriendStatus.DeclineInMoba;
				answerData["recipient"] = messageData["from"]["fedId"];
				SendGroupPlayInvitationAnswer(null, null, answerData);
				return;
			}


			//Second version of JO in order to break tail recurtion
			JObject newData = new JObject();
			// The declines above address messageData["from"]["fedId"]. From here on, the answer
			// goes to the data fedId unless DebugAddResultFromInbox switches back to the from
			// field.
			newData["recipient"] = DebugAddResultFromInbox ? messageData["from"]["fedId"] : messageData["data"]["fedId"];

			// Event mode invites are accepted at once, before the one-at-a-time lock and every
			// check below.
			if (!messageData["data"]["gameMode"].IsNullValue() && ((GameMode)(int)messageData["data"]["gameMode"] == GameMode.ChampionEvent
				|| (GameMode)(int)messageData["data"]["gameMode"] == GameMode.ChampionEvent || (GameMode)(int)messageData["data"]["gameMode"] ==  GameMode.ChampionEvent))
			{
				newData["answer"] = ((int)GroupInviteFriendStatus.Accepted);
				SendGroupPlayInvitationAnswer(null, null, newData);
				return;
			}

			//Reject any invitation in progress
			ConfigurationGroup friendsPlayConfig = Configuration.GetConfigurationGroup(ConfigurationType.CLIENT_CONFIG).GetGroup("FriendsPlayConfig");
			// Config values are seconds, converted to milliseconds: AnimationDelaySec 2 gives
			// 2000.
			int animationDuration = friendsPlayConfig.GetInt("AnimationDelaySec", 0) * 1000;
			int inviteDelay = friendsPlayConfig.GetInt("GameobjectDeleteTimeoutSec", 0) * 1000;
			// animationDelay is capped at what is left of the invite window after the animation.
			// For example, a 30 s window with a 2 s animation caps it at 28000 ms.
			if ((inviteDelay - animationDuration) < animationDelay)
				animationDelay = inviteDelay - animationDuration;

			// canAcceptInvite is a one-invite-at-a-time lock. It stays false from here until
			// JoinGroupPlayTeamRoom sets it back to true.
			if (!canAcceptInvite)
			{
				HudComponent.Get().ShowErrorMessage(World.Localization.Get("MatchMakingInviteRefusedInviteInProgress"));
				newData["answer"] = ((int)GroupInviteFriendStatus.Declined);
				SendGroupPlayInvitationAnswer(null, null, newData);
				return;
			}
			// The lock is taken before the remaining checks run.
			canAcceptInvite = false;

			//Prevent the invite to appear if the user name is too long
			if (((string)messageData["data"]["name"]).Length > 17)
			{
				// Names longer than the UI limit of 17 are declined.
				Log.Warning("Group play invite received with name length too long. Invite skipped.", "Multiplayer");
				newData["answer"] = ((int)GroupInviteFriendStatus.Declined);
				SendGroupPlayInvitationAnswer(null, null, newData);
				return;
			}

			// From here the invite is pending: a non-empty friendFedId blocks other invites until
			// the countdown clears it.
			friendFedId = (string)messageData["data"]["fedId"];
			if (Ixtarex.DeltaDNA.DDNA.Instance != null)
			{
				// gameMode and isFriend go to analytics as integer strings.
				Ixtarex.DeltaDNA.DDNA.Instance.RecordEvent(new Ixtarex.DeltaDNA.GameEvent("mpInvite").AddParam("userName", PlayerProfileComponent.Instance.PlayerName).AddParam("friendFedId", friendFedId).AddParam("inviteAction", "receive")
					.AddParam("gameMode", ((int)messageData["data"]["gameMode"]).ToString()).AddParam("isFriend", ((int)messageData["data"]["isFriend"]).ToString()));
			}


			Log.Info("invite auto declined because hud is showing a popup " + (isInMultiplayer || (HudComponent.Get() != null && HudComponent.Get().IsModalActive())) + " or I'm in MP mode " + isInMultiplayer + " or the LoadProjectComponent for multiplayer is not active " + (LoadProjectComponent != null && LoadProjectComponent.GameObject.Active), "Multiplayer");
			if ((isInMultiplayer || (HudComponent.Get() != null && HudComponent.Get().IsModalActive())) && (LoadProjectComponent == null ||  !LoadProjectComponent.GameObject.Active))
			{
				JObject answerData = new JObject();
				answerData["answer"] = (int)GroupInviteFriendStatus.DeclineInMoba;
				answerData["recipient"] = messageData["from"]["fedId"];
				SendGroupPlayInvitationAnswer(null, null, answerData);
				return;
			}
			// Declined when the player has no display name.
			if (string.IsNullOrEmpty(PlayerProfileComponent.Instance.PlayerName))
			{
				JObject answerData = new JObject();
				answerData["answer"] = (int)GroupInviteFriendStatus.DeclineNoInvite;
				answerData["recipient"] = messageData["from"]["fedId"];
				SendGroupPlayInvitationAnswer(null, null, answerData);
				return;
			}

			// Captured before the countdown starts, so a later team cancellation ends the
			// countdown.
			CancellationToken token = TeamCancellationToken;
			//Start auto count for timeout decline when user don't interact
			Action InboxInvitationTimeoutAction = async () =>
			{
				// Elapsed time compares the invite "date" with seconds since local midnight; for
				// example, 14:30:05 gives 52205. A date that does not parse counts as 0 elapsed,
				// so the full window applies.
				double timeDiffer = 0;
				string date = messageData["date"].ToString();
				long ts = 0;
				try
				{
					ts = long.Parse(date);
					int baseTime = DateTime.Now.TimeOfDay.Hours * 60 * 60 + DateTime.Now.TimeOfDay.Minutes * 60 + DateTime.Now.TimeOfDay.Seconds;
					timeDiffer = Math.Abs((baseTime) - ts);
				}
				catch
				{
					timeDiffer = 0;
				}
				
				// Milliseconds left. With inviteDelay 30000 and 4 s elapsed, this gives 26000.
				int remainingTime = ((inviteDelay)  - (int)(timeDiffer * 1000.0)) ;
				// Below the threshold the wait happens in one step; otherwise it is split into
				// numberTry steps.
				int timesMaxRetry = remainingTime < ((int)RetryScriptableConfigEntry.threshold ) ? 1 : (int)RetryScriptableConfigEntry.numberTry;
				while(timesMaxRetry > 0)
				{
					// Each step waits remainingTime divided by the steps left. Task.Delay accepts
					// only -1 or a non-negative value.
					await Task.Delay(remainingTime / timesMaxRetry);
					if (token.IsCancellationRequested)
						return;
					// Stops the countdown when the box for this same sender was closed by hand.
					if (HudComponent.Get().GetInviteMessageBoxManuallyClosedFlag() && friendFedId.Equals((string)(messageData["data"]["fedId"])))
						return;
					timesMaxRetry--;
				}

				// Rechecked so a cancellation during the last wait sends no decline.
				if (token.IsCancellationRequested)
					return;
		

				// On timeout, the pending sender and team ids are cleared and the badge lock is
				// released before the decline goes out.
				friendFedId = null;
				CurrentGroupPlayTeamRoomID = null;
				gameMatchmaking.CurrentGroupPlayTeamID = null;
			
				HudComponent.ReleaseMobaChampionBadgedInviteLock();


				JObject declineAnswerData = new JObject();
				declineAnswerData["answer"] = (int)GroupInviteFriendStatus.Declined;
				SendGroupPlayInvitationAnswer(null, null, declineAnswerData);
			};

			//Ignore Auto Count if there are exception(Not Found API Server, etc)
			try
			{
				// The lambda is async void and not awaited, so the catch below only sees what is
				// thrown before its first await.
				InboxInvitationTimeoutAction();
			}
			catch (Exception e)
			{
				Log.Info(e.ToString(), "Multiplayer");
			}


			MachingFriendSetup((JObject)messageData["data"]);

			// The box receives groupPlayAutoDeclineDelaySec, which is independent of the countdown
			// computed above.
			HudComponent.Get().ShowCaptainInviteMessagebox(messageData, groupPlayAutoDeclineDelaySec);
			// The invitation uid is cleared right away when retryLevel is 0 or less.
			if((int)RetryScriptableConfigEntry.retryLevel <= 0)
				ClearCurrentGroupPlayInvitationUID();
		}

		/// <summary>
		/// Handle answer from an invite process, or expired
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Owner, true, false)]
		public async void InboxComponent_GroupPlayInvitationAnswerReceived(object sender, JObject messageData)
        {
			// Only a friend this player invited is heard; its answer is kept for the team.
			JObject answerData = messageData["data"] as JObject;
			InvitedFriendInfo friend = invitedFriends?.FirstOrDefault(f => f.FriendCredential.FormattedCredential == (string)answerData?["fedId"]);
			if (friend == null)
				return;
			friend.Status = (GroupInviteFriendStatus)(int)answerData["answer"];
			GroupPlayRoomInviteAnswerReceived?.Invoke(this, new GroupPlayRoomInviteAnswerEventArgs(answerData));
        }

        /// <summary>
        /// Unregister links between Game and Transaction server in order to cut off independant connexion in those servers
        /// for this game session and restart only in the Game Server :
        /// We're switching from the transaction server to the game server without re-establishing the TS connexion while keeping
        /// the game server connexion
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetGroupPlayReady(bool isReady)
        {
		}

		/// <summary>
		/// If only a company capacity of 2 don't create a room send the client in automatch
		/// Otherwise the person wanting to start a passive room ship while waiting for invites from friend to play with
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public async void CreateGroupPlayTeamRoom()
		{
			if (groupPlayTeamRoomCapacity <= 2)
			{
				EnterGroupPlayTeamRoom();
				return;
			}
			// A lobby room the player makes and joins as its owner, named by the lobby.
			GroupPlayRoomCreationStarted?.Invoke(this, EventArgs.Empty);
			HttpLobby lobby = Authentication.Session.GetService<HttpLobby>();
			JObject room = await lobby.CreateRoomAsync(null, new Dictionary<string, object> { { "capacity", groupPlayTeamRoomCapacity }, { "gameMode", (int)currentGameMode } }, TeamCancellationToken);
			string roomId = (string)room["roomId"];
			await lobby.JoinRoomAsync(roomId, Authentication.Session.FedId, null, TeamCancellationToken);
			CurrentGroupPlayTeamRoomID = roomId;
			gameMatchmaking.CurrentGroupPlayTeamID = roomId;
			invitedFriends = new List<InvitedFriendInfo>();
			// The room is reported with its members, the player among them.
			GroupPlayRoomCreated?.Invoke(this, new GroupPlayRoomEventArgs(new Room(await lobby.GetRoomInfoAsync(roomId, TeamCancellationToken))));
		}

		/// <summary>
		/// Enter the matchmaking room in order to get information about the mathcmaking and friends
		/// in same room
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public async void GetGroupPlayTeamRoomInfos()
		{
			// Without a team room there is nothing to ask.
			if (CurrentGroupPlayTeamRoomID == null)
				return;
			Room room = new Room(await Authentication.Session.GetService<HttpLobby>().GetRoomInfoAsync(CurrentGroupPlayTeamRoomID, TeamCancellationToken));
			GroupPlayRoomInfoUpdate?.Invoke(this, new GroupPlayRoomEventArgs(room));
		}

		/// <summary>
		/// Join the team room created by the host which pass the room name as paramter
		/// If you are the host of the room don't rejoin it or don't create anyfrom it would result in SLA
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public async void JoinGroupPlayTeamRoom(string roomId, GameMode gameMode, Difficulty difficulty)
		{
			//Close invite window if jointeam is set and reset the auto close invite message
			canAcceptInvite = true;
			// The invite lock is released and the invite box closed before the same-room check, so
			// a repeated join still closes them.
			DisableForAnimationDurationSec();
			HudComponent.Get().ShowInviteMessagebox(null, null);

			// Joining the room already held does nothing more.
			if (CurrentGroupPlayTeamRoomID == roomId)
			{
				return;
			}
			Room room = new Room(await Authentication.Session.GetService<HttpLobby>().GetRoomInfoAsync(roomId, TeamCancellationToken));

			var roomInfo = new UIRoomInfo(room, World);
			currentMultiplayerRoomInfo = roomInfo;
			GroupPlayRoomStartJoinMatch?.Invoke(this, new EventArgs());

			// Room ids are stored after GroupPlayRoomStartJoinMatch fires, so handlers of that
			// event still see the previous id.
			CurrentGroupPlayTeamRoomID = roomId;
			gameMatchmaking.CurrentGroupPlayTeamID = roomId;
			hasJoinedTeamRoom = true;
			// The accepted event fires only for a guest; the owner joining gets none.
			if (!room.Owner.Credential.IsMe)
			{
				GroupPlayRoomInviteAccepted?.Invoke(this, new GroupPlayRoomInviteAcceptedEventArgs()
				{ RoomId = roomId, FriendFedId = room.Owner.FedId, AcceptDateUTC = GameApplication.Instance.ServerTime, InvitationType = GroupPlayTeamSystem.InvitationType.Received });
			}
			
			// The match room is joined only when BenchamrkTeamEnabled is set.
			if(GroupPlayTeamSystem.BenchamrkTeamEnabled)
				JoinMatchRoom(roomId, gameMode, difficulty);
		}

		/// <summary>
		/// Join the matchmaking lobby for the mode match that we received in a response from TS
		/// where the server is located
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public async void JoinMatchRoom(string roomId, GameMode gameMode, Difficulty difficulty)
		{
			MultiplayerComponent mpCmp = MultiplayerComponent.Get();

			// An empty room id shows the room-not-found popup and joins nothing.
			if (string.IsNullOrEmpty(roomId))
			{
				HudComponent.Get()?.AskErrorPopup(BoxID.GROUP_PLAY_ROOM_NOT_FOUND);
				return;
			}

			JObject response = await mpCmp.JoinRoom(roomId,gameMode,difficulty);
			// Raised after JoinRoom returns and before waiting for ready.
			OnAutomatchJoined?.Invoke(this, currentMultiplayerRoomInfo);

			CancellationToken ct = TeamCancellationToken;
			uint retryCount = 0;
			// The same 30 second wait for ready (60 × 500 ms), here cancelled by the team token.
			while (!ready)
			{
				if (ct.IsCancellationRequested)
					return;
				// Wait until ready, used when the engine is fetching ressource.
				await Task.Delay(500);
				retryCount++;
				if (retryCount == 60)
					return;
			}

			// Rechecked so a cancellation during the last delay stops the join.
			if (ct.IsCancellationRequested)
				return;

			InternalJoinMatchRoom();
		}

		/// <summary>
		/// Exit the multiplayer lobby management and close connection to matchmaking server
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ExitGroupPlayTeamRoom()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public async void EnterGroupPlayTeamRoom()
		{
			// Only rooms of capacity 2 or less. groupPlayTeamRoomCapacity keeps its last value
			// while the capacity system is disabled.
			if (groupPlayTeamRoomCapacity > 2)
				return;

			if (MatchmakingBackend.CheckProtected)
			{
				// On a protected backend, the player's own FedId is the room id and no request is
				// made. This path also sets the matchmaking id; the request path sets only
				// CurrentGroupPlayTeamRoomID.
				CurrentGroupPlayTeamRoomID = PlayerProfileComponent.Instance.FedId.Username;
				gameMatchmaking.CurrentGroupPlayTeamID = PlayerProfileComponent.Instance.FedId.Username;
				return;
			}
			String result = await RequestTeamRoomID();
			CurrentGroupPlayTeamRoomID = result;
		}

		/// <summary>
		/// Send play request to all invited friends
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SendGroupPlayInvitation(string fedId, GroupInviteType inviteType, bool isFriend)
		{
			// The invite carries the current game mode.
			PushGroupPlayInvitation(fedId, inviteType, currentGameMode, isFriend);
		}

		/// <summary>
		/// Manage frind invite answer accepted or not
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AnswerGroupPlayInvitation(GroupInviteFriendStatus answerType, string fedId, string roomId)
		{
			// The answer goes to the inviter; an accepted invite joins the host's team room.
			SendGroupPlayInvitationAnswer(Authentication.Session.FedId, new Credential(fedId), roomId, answerType);
			if (answerType == GroupInviteFriendStatus.Accepted)
				JoinGroupPlayTeamRoom(roomId, currentGameMode, multiplayerDifficulty);
		}

		/// <summary>
		/// Fill in the pending answer list.  Only valid for a GroupPlayInvitationAnswer of answerType Accepted. Other entries won't be send throught the invitation answer stack
		/// </summary>
		/// <param name="answerType">Type of the answer from the userInterface</param>
		/// <param name="fedId">FedId of the host of the group</param>
		/// <param name="roomId">RoomId of the group</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PendingAnswerGroupPlayInvitation(GroupInviteFriendStatus answerType, string fedId, string roomId)
		{

		}

		/// <summary>
		/// Send previous pending answer in order to force order / prevent spurious answer
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SendPendingAnswerGroupPlayInvitation()
		{
			Log.Warning("Group Play Invitation - No pending invitation !", "Multiplayer");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void KickFriendFromGroupPlay(string fedId)
		{

		}
		/// <summary>
		/// Debug function enabled to log the room info (resct in sent and received)
		/// </summary>
		/// <param name="roomInfo">Room info object that tells us the room invitation current state</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void DebugLogRoomInfo(Dictionary<string, object> roomInfo)
		{
			// Each cast below needs the exact stored type. "capacity", "filterB" and "status" must
			// be boxed ints, and "roomMembers" must be a List<Dictionary<string, object>>. Any
			// other type throws InvalidCastException.
			StringBuilder builder = new StringBuilder();
			builder.Append("Group Play invitation : Room Info\n");
			builder.Append("roomId:").Append((string)roomInfo["roomId"]).Append("\n");
			builder.Append("capacity:").Append((int)roomInfo["capacity"]).Append("\n");
			builder.Append("filterB:").Append((int)roomInfo["filterB"]).Append("\n");
			builder.Append("room Members count : ").Append(((List<Dictionary<string, object>>)roomInfo["roomMembers"]).Count).Append("\n");
			builder.Append("--------------------------------------------").Append("\n");
			foreach (Dictionary<string, object> roomUser in (List<Dictionary<string, object>>)roomInfo["roomMembers"])
			{
				builder.Append("fedId:").Append((string)roomUser["fedId"]).Append("\n");
				builder.Append("status:").Append((int)roomUser["status"]).Append("\n");
				builder.Append("data:").Append((string)roomUser["data"]).Append("\n");
				builder.Append("-----------------------------").Append("\n");
			}

			Log.Info(builder.ToString(), "Multiplayer");
		}

		#endregion

		#region automation and debug
		/// <summary>
		///  Debug Team recrute
		/// </summary>
		[Debug("Multiplayer")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void DebugStartTeamAutomatch()
		{
			// An empty dictionary does nothing. Otherwise the first entry's value is used as the
			// id and must be a boxed int.
			if (DebugStartTeamAutomatchIdValue.Count == 0)
			{
				return;
			}
			DebugStartTeamAutomatchId((int)DebugStartTeamAutomatchIdValue.ElementAt(0).Value);
		}

		CancellationTokenSource StartTeamAutomatchTokenSource;
		/// <summary>
		/// Debug dictionary returned as a list of integer in the debug pannel
		/// </summary>
		public static Dictionary<string, object> DebugStartTeamAutomatchIdValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        /// <summary>
        /// Debug function in order to authenticate first .
        /// </summary>
        /// <param name="id">Debug id for the user</param>
        [Debug("Multiplayer")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void DebugStartTeamAutomatchId([DebugMethodParam("DebugStartTeamAutomatchIdValue")] int id)
        {
			DebugTeamAutomatchId = id;
        }

        static int debugTeamAutomatchId = 0;
		/// <summary>
		/// Debug function used to test multiple users without citizen server
		/// </summary>
		public static int DebugTeamAutomatchId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                debugTeamAutomatchId = value;
            }
        }

		/// <summary>
		/// Debug switch: invite answers go back to the invite's sender ("from") instead of the fedId of its data
		/// </summary>
		[Debug("Multiplayer")]
		public static bool DebugAddResultFromInbox { get; set; }
        #endregion
    }
}
