using System;
using System.Collections.Generic;
using Game;
using UserInterface.Bridges.Multiplayer.VO;
using UserInterface.Bridges.PlayerProfile.VO;
using static Game.PlayerProfileComponent;

namespace UserInterface.Bridges.Multiplayer
{
    /// <summary>
    /// What the MOBA lobby and the matchmaking screen hear of the player's party room: its players, its
    /// invitations' answers, a player kicked, the room entered or left, and the player's MOBA results.
    /// </summary>
    public partial class MultiplayerBridge
    {
        /// <summary>
        /// The index of the second team (the opponents) among the match's teams.
        /// </summary>
        public const int TEAM_2_INDEX = 1;

        /// <summary>
        /// The search for a match was cancelled.
        /// </summary>
        public event Action<object> OnMobaMatchmakingCanceled;

        /// <summary>
        /// Someone answered an invitation to the player's room.
        /// </summary>
        public event Action<GroupPlayRoomInviteAnswerEventArgs> GroupPlayInviteAnswerCallback;

        /// <summary>
        /// A player was kicked from the player's room.
        /// </summary>
        public event Action<PlayerVO> PlayerKickedCallback;

        /// <summary>
        /// The room's players, as they now stand (each time the room's info comes).
        /// </summary>
        public event Action<List<PlayerVO>> MobaLobbyRefreshCallback;

        /// <summary>
        /// The room is gone (the player left it): no players are left in it.
        /// </summary>
        public event Action<List<PlayerVO>> MobaLobbyExpireCallback;

        /// <summary>
        /// The player entered a party room (made or joined).
        /// </summary>
        public event Action PartyRoomEnterCallback;

        /// <summary>
        /// The player's MOBA matches won and lost, since the bridge was made.
        /// </summary>
        public int MobaWins { get; private set; }

        public int MobaLosses { get; private set; }

        /// <summary>
        /// The player's party room: the player in it (its place), with the players who joined.
        /// </summary>
        public MobaRoomVO PlayerRoom
        {
            get { return currentRoom; }
        }

        /// <summary>
        /// The group room the player is in, null while the player is in none.
        /// </summary>
        public MobaRoomVO CurrentGroupRoom
        {
            get { return IsInPartyRoom ? currentRoom : null; }
        }

        /// <summary>
        /// Whether the player is in a team room (the matchmaking's group play team).
        /// </summary>
        public bool IsInPartyRoom
        {
            get { return _gameMatchComponent?.CurrentGroupPlayTeamID != null; }
        }

        /// <summary>
        /// Asks the group room's info: the lobby hears the room as the bridge holds it on the next tick (as
        /// an answer comes), and again once the client answers with the room's latest.
        /// </summary>
        public void CallGetGroupRoomInfo()
        {
            Ixtarex.Engine.UI.Animation.Tween.DelayedCall(0f, param => GetRoomInfoRequest(room => MobaLobbyRefreshCallback?.Invoke(room.Players), false));
            GetRoomInfoRequest(null);
        }

        /// <summary>
        /// The player left the room: the lobby's players are cleared.
        /// </summary>
        private void RoomLeft(object sender, EventArgs e)
        {
            MobaLobbyExpireCallback?.Invoke(new List<PlayerVO>());
        }

        /// <summary>
        /// The room's member was kicked: the room and the lobby hear of it.
        /// </summary>
        private void PlayerKicked(string fedId)
        {
            PlayerVO player = currentRoom.Players.Find(p => p.FedId == fedId);
            if (player == null)
                return;
            currentRoom.KickPlayer(player);
            PlayerKickedCallback?.Invoke(player);
        }

        /// <summary>
        /// A MOBA match's result counts as a win or a loss.
        /// </summary>
        private void CountMobaResult(MobaRewardEventArgs args)
        {
            if (args == null)
                return;
            if (args.IsWin)
                MobaWins++;
            else
                MobaLosses++;
        }
    }
}
