/*
 * Carries the settings of an invite to a play room for a friend: each value is filled through a
 * setter into a private field, and only the friend's credential has a getter to read it back.
 */
using Ixtarex.OnlinePlatform;

namespace Game
{
    /// <summary>
    /// Event Data for inviting friends to plays rooms
    /// <seealso cref="System.EventArgs"/>
    /// </summary>
    public class InviteFriendInfo
    {
        private string roomId;
        private GameMode gameMode;
        private GameClientComponent.GroupInviteType inviteType;
        private Difficulty multiplayerDifficulty;
        private bool isFriend;

        private Credential friendCredential;

        /// <summary>
        /// Null until assigned, since no constructor sets it.
        /// </summary>
        public Credential FriendCredential
        {
            set
            {
                friendCredential = value;
            }
            get
            {
                return friendCredential;
            }
        }

        public string RoomId
        {
            set
            {
                roomId = value;
            }
        }

        public GameMode GameMode
        {
            set
            {
                gameMode = value;
            }
        }

        public GameClientComponent.GroupInviteType InviteType
        {
            set
            {
                inviteType = value;
            }
        }

        /// <summary>
        /// Value-typed fields such as this difficulty, the game mode and the flag keep their
        /// defaults when their setters are never called.
        /// </summary>
        public Difficulty MultiplayerDifficulty
        {
            set
            {
                multiplayerDifficulty = value;
            }
        }

        public bool IsFriend
        {
            set
            {
                isFriend = value;
            }
        }
    }
}
