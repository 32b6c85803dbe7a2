using Ixtarex.Engine;
using System;

namespace Game
{
    /// <summary>
    /// Carries the choices of an accepted invite. Every property is set-only, so values go in
    /// through setters or object initialisers and are kept in private fields.
    /// </summary>
    public class GroupPlayRoomInviteAcceptedEventArgs : EventArgs
    {
        private GameMode _gameMode;
        private GameClientComponent.GroupInviteType _inviteType;
        /// <summary>
        /// Typed as object, so any room representation can be stored here.
        /// </summary>
        private object _room;
        private Difficulty _multiplayerDifficulty;
        private Ixtarex.OnlinePlatform.Credential _friendFedId;
        private DateTime? _acceptDateUTC;
        private GroupPlayTeamSystem.InvitationType _invitationType;

        public GameMode GameMode
        {
            set
            {
                _gameMode = value;
            }
        }
        public GameClientComponent.GroupInviteType InviteType
        {
            set
            {
                _inviteType = value;
            }
        }
        public object Room
        {
            set
            {
                _room = value;
            }
        }
        public Difficulty MultiplayerDifficulty
        {
            set
            {
                _multiplayerDifficulty = value;
            }
        }
        /// <summary>
        /// The room owner whose invite was accepted.
        /// </summary>
        public Ixtarex.OnlinePlatform.Credential FriendFedId
        {
            set
            {
                _friendFedId = value;
            }
        }
        /// <summary>
        /// When the invite was accepted (server time), and whether it was sent or received.
        /// </summary>
        public DateTime? AcceptDateUTC
        {
            set
            {
                _acceptDateUTC = value;
            }
        }
        /// <summary>
        /// The team room the invite was accepted into (empty when none could be joined).
        /// </summary>
        public string RoomId { get; set; }
        public GroupPlayTeamSystem.InvitationType InvitationType
        {
            set
            {
                _invitationType = value;
            }
        }
    }
}
