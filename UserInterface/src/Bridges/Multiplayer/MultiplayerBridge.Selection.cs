using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Bridges.Multiplayer
{
    /// <summary>
    /// What the champion selection asks of the multiplayer bridge: who hosts, the players' picks, the
    /// final countdown, the match's start, the room's invitations, kicks and rejoins.
    /// </summary>
    public partial class MultiplayerBridge
    {
        /// <summary>
        /// Whether the player hosts its party (leads it).
        /// </summary>
        public bool IsHost
        {
            get { return _gameMatchComponent != null && _gameMatchComponent.IsPartyLeader; }
        }

        /// <summary>
        /// The picked champion's model is shown; the final countdown runs.
        /// </summary>
        public bool IsCharacterSpawned { get; set; }

        public bool IsCountdownActive { get; set; }

        /// <summary>
        /// The player picks the champion of that unique id (its hero id in a training room); an id the
        /// profile doesn't own picks none.
        /// </summary>
        public void SelectMobaChampion(string id)
        {
            HeroDef hero = PlayerProfile.Heroes.Find(h => h.UniqueID.ToString() == id) ?? PlayerProfile.Heroes.Find(h => h.HeroID == id);
            SelectUniqueMobaChampion(hero != null ? hero.UniqueID : 0);
        }

        /// <summary>
        /// The player picks the champion of that unique id, which goes to its match room through the client;
        /// 0 takes the pick back.
        /// </summary>
        public void SelectUniqueMobaChampion(int uniqueID)
        {
            HeroDef hero = uniqueID != 0 ? PlayerProfile.Heroes.Find(h => h.UniqueID == uniqueID) : null;
            ChampionVO champion = hero != null ? new ChampionVO(hero) : new ChampionVO();
            if (hero == null)
            {
                currentPlayer.SelectedChampionVo = champion;
                return;
            }
            SelectChampionRequest(champion);
        }

        /// <summary>
        /// Whether every player of the room picked a champion.
        /// </summary>
        public bool AllPlayersHaveChosenAChampion()
        {
            return currentRoom.Players.All(player => player.SelectedChampionVo != null && (player.SelectedChampionVo.UniqueID != 0 || !string.IsNullOrEmpty(player.SelectedChampionVo.HeroID)));
        }

        /// <summary>
        /// The party's MOBA match starts, once every player picked a champion: the match found goes to
        /// the match server (as the room's start does) and the game launches. False while a pick is missing.
        /// </summary>
        public bool StartMobaMatch()
        {
            if (!AllPlayersHaveChosenAChampion())
                return false;
            StartGameMatch();
            return true;
        }

        /// <summary>
        /// The party's match starts: the match found goes to the match server and the game launches.
        /// </summary>
        public void StartGameMatch()
        {
            OnGroupPlayRoomStartJoinMatch(this, EventArgs.Empty);
            LaunchGame();
        }

        /// <summary>
        /// The player leaves the MOBA room it confirmed it leaves: its search stops and it exits the room.
        /// </summary>
        public void LeaveMobaRoomConfirmation(bool isHost)
        {
            CancelQueueRequest(isHost);
            ExitGroupPlayTeamRoom();
        }

        /// <summary>
        /// The oldest invitation received is declined (its inviter told) and dropped.
        /// </summary>
        public void RejectRoomInvitation()
        {
            if (_receivedInvitations == null || _receivedInvitations.Count == 0)
                return;
            var request = (UserInterfaceRequest)_receivedInvitations.Dequeue();
            DeclineInvitation(false, Convert.ToString(request.Data.GetData("fedId")), Convert.ToString(request.Data.GetData("team")));
            UpdateReceivedInvitationCount();
        }

        /// <summary>
        /// The oldest invitation received is accepted: the player joins its room; the callback hears the
        /// next answer to an invitation.
        /// </summary>
        public void AcceptRoomInvitation(Action<GroupPlayRoomInviteAnswerEventArgs> callback)
        {
            if (_receivedInvitations == null || _receivedInvitations.Count == 0)
                return;
            var request = (UserInterfaceRequest)_receivedInvitations.Dequeue();
            UpdateReceivedInvitationCount();
            Action<GroupPlayRoomInviteAnswerEventArgs> once = null;
            once = answer =>
            {
                GroupPlayInviteAnswerCallback -= once;
                callback?.Invoke(answer);
            };
            GroupPlayInviteAnswerCallback += once;
            AcceptInvitation(Convert.ToString(request.Data.GetData("team")), (GameMode)Convert.ToInt32(request.Data.GetData("gameMode")),
                (GameClientComponent.GroupInviteType)Convert.ToInt32(request.Data.GetData("inviteType")), Difficulty.Normal);
        }

        /// <summary>
        /// The unique id of the profile's champion of that hero id (0 when it owns none).
        /// </summary>
        public int GetPlayerProfileUniqueIdByChampionId(string heroID)
        {
            HeroDef hero = PlayerProfile.Heroes.Find(h => h.HeroID == heroID);
            return hero != null ? hero.UniqueID : 0;
        }

        /// <summary>
        /// The room's bot of that id plays the profile's champion of that unique id.
        /// </summary>
        public void SelectBot(string playerID, int championUniqueID)
        {
            PlayerVO bot = currentRoom.Players.Find(player => player.IsBot && (player.PlayerName == playerID || player.FedId == playerID));
            HeroDef hero = PlayerProfile.Heroes.Find(h => h.UniqueID == championUniqueID);
            if (bot != null && hero != null)
                bot.SelectedChampionVo = new ChampionVO(hero);
        }

        /// <summary>
        /// The member of the room is kicked; the callback hears it is done.
        /// </summary>
        public void GroupPlayRoomKickMemberByPlayerId(string roomID, string fedID, Action<object> callback)
        {
            KickFriend(fedID);
            callback?.Invoke(roomID);
        }

        /// <summary>
        /// The player joins the team room of that id again, in the mode it plays; the callback hears it
        /// is asked.
        /// </summary>
        public void JoinGroupPlayRoom(string roomID, Action<bool> onSuccess)
        {
            _gameClientComponent.JoinGroupPlayTeamRoom(roomID, _gameMode, Difficulty.Normal);
            onSuccess?.Invoke(true);
        }
    }
}
