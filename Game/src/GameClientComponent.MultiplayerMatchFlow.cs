/*
 * Sends custom MOBA and coop room requests (adding, changing and removing bots, moving players
 * between teams, using a champion trait) as named requests through
 * MultiplayerComponent.SendRequestAsync, awaiting each reply without reading it. Several of these
 * first poll the shared ready flag and give up when MatchCancellationToken is cancelled. Lobby
 * info goes to the team room through the HttpLobby service under TeamCancellationToken. The team
 * check reads the matchmaking component's last lobby snapshot, and the invited-member list reads
 * the same invitedFriends list the invite flow fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.Threading;
using Ixtarex.Logs;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Sequences;
namespace Game
{
    public partial class GameClientComponent
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
        public async void AddBotToCustomMoba(string faction)
        {
            MultiplayerComponent mcmp = MultiplayerComponent.Get();
            JObject req = new JObject();
            // The faction names the team the server adds the bot to, under the addBotToMoba
            // request.
            req["team"] = faction;
            JObject response = await mcmp.SendRequestAsync(req, "addBotToMoba");
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public async void KickBotFromCustomMoba(string botId)
        {
            MultiplayerComponent mcmp = MultiplayerComponent.Get();
            JObject req = new JObject();
            // The bot is named by the id the server gave it, under kickBotFromMoba.
            req["botId"] = botId;
            JObject response = await mcmp.SendRequestAsync(req, "kickBotFromMoba");
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ChangePlayerTeam(string playerId)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async void ChangePlayerTeam(string playerId, string newfaction)
        {
            // Polls ready every 500 ms and returns without sending anything on a cancelled match
            // token or after 60 polls, about 30 s.
            CancellationToken ct = MatchCancellationToken;
            uint retryCount = 0;
            while (!ready)
            {
                if (ct.IsCancellationRequested)
                    return;
                await Task.Delay(500);
                retryCount++;
                if (retryCount == 60)
                    return;
            }

            MultiplayerComponent mcmp = MultiplayerComponent.Get();
            JObject req = new JObject();
            req["playerId"] = playerId;
            // The player id and its new faction go together in one changePlayerTeam request.
            req["faction"] = newfaction;
            JObject response = await mcmp.SendRequestAsync(req, "changePlayerTeam");
        }

		private static bool debugCustomMobaMatch;

		[Debug("CustomMoba")]
		public static bool DebugCustomMobaMatch
        {
            get { return debugCustomMobaMatch; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { debugCustomMobaMatch = value; }
        }

        /// <summary>
        /// The custom match's teams are even: the lobby room's players (its last snapshot) are on
        /// two teams, as many on each (one team alone, or a third, is uneven).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool VerifyTeamsInGroupPlay(string roomId)
        {
            // Players are grouped by team name and counted per team. For example, teams A,A,B,B
            // give [2,2], which is even; A,A,B gives [2,1], and A,A,A gives [3], and both are
            // uneven.
            List<int> teamSizes = gameMatchmaking.CurrentLobbyRoomInfo.PlayerInfos.Values.GroupBy(player => player.TeamName).Select(team => team.Count()).ToList();
            return teamSizes.Count == 2 && teamSizes[0] == teamSizes[1];
        }

        /// <summary>
        /// Sends the player's lobby info to its team room, under the attributes the room's members
        /// read back as its LobbyPlayerInfo (its name, picked hero, avatar hero, team and lobby
        /// state). Without a team room there is nothing to update.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async void UpdateLobbyPlayer(string playerName, string selectedHeroId, string avatarHeroId, string teamName)
        {
            if (CurrentGroupPlayTeamRoomID == null)
                return;
            // lobby_state is sent as the integer value of the player's MyLobbyState, not its name.
            Dictionary<string, object> lobbyInfo = new Dictionary<string, object>
            {
                { "player_name", playerName }, { "selected_hero_id", selectedHeroId }, { "avatar_hero_id", avatarHeroId },
                { "team_name", teamName }, { "lobby_state", (int)gameMatchmaking.MyLobbyState }
            };
            // The update is dropped if the team flow's token is cancelled.
            await Authentication.Session.GetService<HttpLobby>().MergeRoomUserInfoAsync(CurrentGroupPlayTeamRoomID, lobbyInfo, TeamCancellationToken);
        }

        /// <summary>
        /// The credentials of the friends invited to the team room (null before any invitation).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<Credential> GetInvitedMemberCredentials()
        {
            return invitedFriends?.Select(friend => friend.FriendCredential);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Debug("CustomMoba")]
		public static void DebugAddBotTeamA()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("CustomMoba")]
        public static void DebugAddBotTeamB()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("CustomMoba")]
        public static void DebugInviteToCustoMoba()
        {
        }

        public int DelayBeforeMakingRoomPublicSec
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async void UsePlayerChampionTrait(string fedId)
        {
            MultiplayerComponent mcmp = MultiplayerComponent.Get();
            JObject req = new JObject();
            // The chosen champion's owner is sent by fedId under mobaChampionFedId in an updateMe
            // request.
            req["mobaChampionFedId"] = fedId;
            JObject response = await mcmp.SendRequestAsync(req, "updateMe");
        }

        //Coop methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async void AddBotToCoopRoom(int uniqueId)
		{
			MultiplayerComponent mcmp = MultiplayerComponent.Get();
			// Returns at once, with no wait, when there is no multiplayer component or it is
			// destroyed.
			if (mcmp == null || mcmp.Destroyed)
				return;

			// Same wait as the other coop requests: 500 ms polls, at most 60, stopped by the match
			// token.
			CancellationToken ct = MatchCancellationToken;
			uint retryCount = 0;
			while (!ready)
			{
				if(ct.IsCancellationRequested)
					return;
				// Wait until ready, used when the engine is fetching ressource.
				await Task.Delay(500);
				retryCount++;
				if (retryCount == 60)
					return;
			}

			// Checked again because the token can be cancelled during the last delay, after ready
			// was already set.
			if (ct.IsCancellationRequested)
				return;

			JObject req = new JObject();
			// The server receives the unique hero id as a string, not a number.
			req["uniqueId"] = uniqueId.ToString();
			JObject response = await mcmp.SendRequestAsync(req, "addBotToCoop");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public async void ModifyBotInCoopRoom(string botId, int uniqueId)
		{
			// Waits for ready as AddBotToCoopRoom does, but does not check the multiplayer
			// component first.
			CancellationToken ct = MatchCancellationToken;
			uint retryCount = 0;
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

			MultiplayerComponent mmp = MultiplayerComponent.Get();
			JObject req = new JObject();
			// The bot is addressed by BOT_PREFIX plus its id, so botId "3" becomes "bot_3".
			req["botName"] = BOT_PREFIX + botId.ToString();
			req["uniqueId"] = uniqueId.ToString();

			// A reply that never comes leaves this method waiting, and nothing else is called
			// after it.
			JObject response = await mmp.SendRequestAsync(req, "modifyBotInCoop");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public async void KickBotFromCoopRoom(string botId)
		{
			CancellationToken ct = MatchCancellationToken;
			uint retryCount = 0;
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

			MultiplayerComponent mmp = MultiplayerComponent.Get();
			JObject req = new JObject();
			// Built the same way as in ModifyBotInCoopRoom, so a kick names the same bot a modify
			// would.
			req["botName"] = BOT_PREFIX + botId.ToString();

			JObject response = await mmp.SendRequestAsync(req, "kickBotFromCoop");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public async void RemoveAllBotsFromCoopRoom()
		{
			CancellationToken ct = MatchCancellationToken;
			uint retryCount = 0;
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

			MultiplayerComponent mmp = MultiplayerComponent.Get();
			// The request body is empty: the name removeAllBotsFromCoop alone tells the server
			// what to do.
			JObject req = new JObject();

			JObject response = await mmp.SendRequestAsync(req, "removeAllBotsFromCoop");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void KickUserFromGameRoom(string fedId)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AutomaticLeaderTraitsUpdate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateRoomPrivacy(bool isPrivate)
        {
        }
    }
}
