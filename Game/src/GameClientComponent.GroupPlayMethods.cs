using System;
using System.Linq;
using Ixtarex.DeltaDNA;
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

		//UI Handlers
		public event EventHandler ClearCacheReplayInfo;
		public event EventHandler GroupPlayRoomCreationStarted;
		public event EventHandler GroupPlayRoomCreated;
		public event EventHandler GroupPlayRoomStartJoinMatch;
		public event EventHandler<GroupPlayRoomInviteAcceptedEventArgs> GroupPlayRoomInviteAccepted;
		public event EventHandler GroupPlayRoomInviteReceived;
		public event EventHandler GroupPlayRoomInviteAnswerReceived;
		/// <summary>
		/// Raised by SendGroupPlayInvitations when a Citizen_Changed update matches an invited
		/// fedId.
		/// </summary>
		public event EventHandler GroupPlayRoomInfoUpdate;
		public event EventHandler GroupPlayRoomExit;

		public event EventHandler GroupPlayTeamAutomatchStarted;
		public event EventHandler<bool> GroupPlayTeamAutomatchFound;
		public event EventHandler GroupPlayCoopReplayAutomatchStarted;
		public event EventHandler<bool> GroupPlayCoopReplayAutomatchFound;

		//Error Message
		public event EventHandler<GroupPlayErrorType> GroupPlayRoomError;

		/// <summary>
		/// Described the group play invite status (if an invite was received, accepted or declined)
		/// </summary>
		public enum GroupInviteFriendStatus
		{
			/// <summary>
			/// The numeric value is what is sent in the "answer" field, so member order is part of
			/// the message. Accepted is 2, Declined 3, DeclineLowBR 12 and DeclineInGuildwar 13.
			/// Inserting a member renumbers everything after it.
			/// </summary>
			Pending,                //Default State
			Received,               //Invite received, but the user was not notified
			Accepted,               //Invite Accepted by the user
			Declined,               //Invite Accepted by the user, UI Use Only
            DeclineInArena,         //Invite Rejected by the user because they are in Arena
            DeclineInMoba,          //Invite Rejected by the user because they are in Moba
            DeclineNoInvite,        //Invite Rejected by the user because they are not allowed to invite
            DeclineMobaModeLock,    //Invite Rejected by the user because they are not allowed to play moba
            DeclineMobaNoChampion,  //Invite Rejected by the user because they don't have a champion count
            DeclineCoopModeLock,    //Invite Rejected by the user because they level are not low enough to play with friend
            DeclineRevisionMissmatch, //Invite Rejected by the benchamrk level
            DeclineRestrictedPlayer,  //Invite Rejected by the user state
            DeclineLowBR,           //Invite Rejected by the user BR being too low
            DeclineInGuildwar       //Invite Rejected by the user because they are in Guild War
        }
        /// <summary>
        /// Description of type of invite between beeing a plain invite with a multiplayer game mode in the notification or back to auto cut off the relation if the player want
        /// to return in the auto 
        /// </summary>
        public enum GroupInviteType
		{
			/// <summary>
			/// GroupPlay is 0 and MatchRoom is 1.
			/// </summary>
			GroupPlay,                  //Invite to team but not for the game will need to be automatch 
			MatchRoom,                   //Invite to a match room of the game already launch from the matchmaking
			TEAM_AUTOMATCH,              //Invite to a team going to the team automatch
			COOP_REPLAY,                 //Invite to replay a coop level
		}

		/// <summary>
		/// EventNotAvailable is pinned to 13, while the rest count up from Unknown = 0 to
		/// StartCustomMobaMatchError = 12. A member added after that last one would also get 13 and
		/// collide with EventNotAvailable.
		/// </summary>
		public enum GroupPlayErrorType
		{
			/// <summary>
			/// Used when the Client clears the cache using HolosSessions
			/// </summary>
			EventNotAvailable = 13,
			/// <summary>
			/// Unknow Error
			/// </summary>
			Unknown = 0,
            /// <summary>
            /// Error when the player try to join the room and that the room cannot be found anymore
            /// </summary>
            CouldNotFindRoom,
            /// <summary>
            /// When the room was automatically delete because of IDLE time
            /// </summary>
            IdleDisbandRoom,
            /// <summary>
            /// Player went into matchmaking lobby ignoring the invite
            /// </summary>
            DisconnectFromMatchLobby,
            /// <summary>
            /// When a player try to join a team that is full
            /// </summary>
            RoomFull,
            /// <summary>
            /// When the host kicks a user from the party
            /// </summary>
            PlayerKicked,
            /// <summary>
            /// TS Request for matchmaking failed
            /// </summary>
            MatchmakingRequestFailed,
            /// <summary>
            /// GS Connection refused
            /// </summary>
            MobaServerConnectionError,
            /// <summary>
            /// GS Connection refused for custom moba connection
            /// </summary>
            MobaCustomServerConnectionError, //When a player tried to Join a custom moba match in progress client side
            /// <summary>
            /// TS Request for new group failed
            /// </summary>
            CreateGroupRequestFailed,
            /// <summary>
            /// GS Connection refused
            /// </summary>
            ServerConnectionError,
            /// <summary>
            /// Error with the MobaServerConnection Arena/Moba part of Matchmaking.
            /// </summary>
            StartMatchError,
            /// <summary>
            /// Error with the MobaServerConnection Arena/Moba part of Matchmaking.
            /// </summary>
            StartCustomMobaMatchError,
            /// <summary>
            /// The room owner is not ready to take players
            /// </summary>
            OWNER_NOT_READY = 14,
            /// <summary>
            /// The room is locked: no player can join it
            /// </summary>
            ROOM_LOCKED,
        }
    }
}
