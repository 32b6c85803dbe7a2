using Ixtarex.DeltaDNA;
using System;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Ixtarex.Engine;
using System.Runtime.CompilerServices;
using Ixtarex.Sequences;
namespace Game
{
    public partial class GameClientComponent
    {
		/// <summary>
		/// The MOBA state the mini-game last reported (the interface reads it to know when a restart is safe).
		/// </summary>
		public MobaStates CurrentMobaState { get; set; }

		/// <summary>
		/// The replay the next team or coop automatch plays against (null: none).
		/// </summary>
		public ReplayInfo CachedReplayInfo { get; set; }

		/// <summary>
		/// A replayed team and the difficulty it is replayed at.
		/// </summary>
		public class ReplayInfo
		{
			public string TeamId;
			public Difficulty Level;
		}

		/// <summary>
		/// Whether the running client is reconnecting to its match server.
		/// </summary>
		public static bool IsReconnect
		{
			get { return Get() != null && Get().ReconnectingToGS; }
		}

		/// <summary>
		/// Minutes an invitee who blocked the player's invites stays blocked: the running client's
		/// block delay (GroupPlayNextInviteBlockDelaySec) in minutes.
		/// </summary>
		public static double GroupPlayBlockInvitationForMins
		{
			get { return Get() != null ? Get().groupPlayNextInviteBlockDelaySec / 60.0 : 0; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetCachedReplayInfo(string teamId, Difficulty level)
		{
			CachedReplayInfo = new ReplayInfo { TeamId = teamId, Level = level };
		}

		/// <summary>
		/// Handler of a team room or team automatch starting: a cached replay is kept only for the
		/// replay modes; otherwise it is dropped and ClearCacheReplayInfo raised.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GroupPlayCheckTeamReplayId(object sender, EventArgs e)
		{
			if (CachedReplayInfo != null && currentGameMode != GameMode.MOBATEAMREPLAY && currentGameMode != GameMode.COOP)
			{
				CachedReplayInfo = null;
				ClearCacheReplayInfo?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Handler of an invitation received: the answers queued before it go out first, in order.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CheckRoomInvitations(object sender, EventArgs e)
		{
			ProcessInvitationQueue();
		}

		/// <summary>
		/// Accepts the invitation of the pending inviter: the answer goes to it and the room is joined.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AcceptGroupPlayRoomInvite(string roomId, DisplayType displayMode)
		{
			AnswerGroupPlayInvitation(GroupInviteFriendStatus.Accepted, friendFedId, roomId);
		}

		/// <summary>
		/// Declines the invitation of that inviter to that room. The interface keeps the block of
		/// blocksFor5mins (GroupPlayBlockInvitationForMins).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DeclineGroupPlayRoomInvite(bool blocksFor5mins, string fedId, string roomId)
		{
			AnswerGroupPlayInvitation(GroupInviteFriendStatus.Declined, fedId, roomId);
		}

		/// <summary>
		/// Invites that player to the team room; the callback gets the invitee's answer.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void InviteToGroupPlayRoom(string fedId, Action<GroupPlayRoomInviteAnswerEventArgs> callback)
		{
			// The handler removes itself on the answer of that invitee.
			EventHandler handler = null;
			handler = (sender, e) =>
			{
				GroupPlayRoomInviteAnswerEventArgs answer = (GroupPlayRoomInviteAnswerEventArgs)e;
				if (answer.FedId != new Credential(fedId).FormattedCredential)
					return;
				GroupPlayRoomInviteAnswerReceived -= handler;
				if (callback != null)
					callback(answer);
			};
			GroupPlayRoomInviteAnswerReceived += handler;
			SendGroupPlayInvitation(fedId, GroupInviteType.GroupPlay, true);
		}

		/// <summary>
		/// Asks the match server for the matchmaking queue; the callback gets its data (null on no reply).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public async void GetQueueRequest(Action<JObject> callback)
		{
			JObject queueData = await MultiplayerComponent.Get().SendRequestAsync(new JObject(), "getQueue");
			callback(queueData);
		}

		/// <summary>
		/// The handler hears the next room info update, asked for here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetRoomInfo(EventHandler handler)
		{
			GroupPlayRoomInfoUpdate += handler;
			GetGroupPlayTeamRoomInfos();
		}

		/// <summary>
		/// Shows the players' gameplay status: the interface opens its waiting-for-ready screen.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowGameplayStatus()
		{
			OnWaitingForReady?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// The champion the player picked goes to its match room: its own user there carries it, as its name, and the
		/// match server takes it from the room's users the link names as it opens.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SelectedChampionRequest(string heroId)
		{
			MultiplayerSelectedHeroId = heroId;
			MatchRoom?.Members.Find(user => user.FedId.Equals(Authentication.Session.FedId))?.SetAttribute("selected_hero_id", MultiplayerSelectedHeroId);
		}

		/// <summary>
		/// Stops the search for a match (and, with cancelAutomatch, the team's automatch) on the
		/// player's request.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RequestCancelSolicitation(bool cancelAutomatch)
		{
			NativeStopAutomatch(cancelAutomatch, true);
		}

		/// <summary>
		/// Stops the MOBA loop of the client: the wait for ready and the lobby updates.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopMobaLoop()
		{
			StopWatingForReadyLoop();
			gameMatchmaking.StopUpdateLobby();
		}

		/// <summary>
		/// Asks the server for the player's MOBA score.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public async void GetMobaScore(Action<int> callback)
		{
			JObject reply = await MultiplayerComponent.Get().SendRequestAsync(new JObject(), "getMobaScore");
			callback(reply != null && reply["score"] != null ? (int)reply["score"] : 0);
		}
	}
}
