/*
 * Describes one entry of an invited-friends list: the friend's credential and the invite's status
 * can be set and read back, while the expiry time and game mode are only set.
 */
using Ixtarex.OnlinePlatform;
using System;

namespace Game
{
    /// <summary>
    /// Data class for InvitedFriends list
    /// </summary>
    public class InvitedFriendInfo
    {
        private DateTime expireTime;
        private GameClientComponent.GroupInviteFriendStatus status;
        private GameMode inviteGameMode;

        private Credential friendCredential;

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

        public DateTime ExpireTime
        {
            set
            {
                expireTime = value;
            }
        }

        /// <summary>
        /// GroupPlayRoomInviteAnswerEventArgs.Answer maps these same GroupInviteFriendStatus values
        /// to the lobby's answers (Accepted, Busy, Blocked, Declined).
        /// </summary>
        public GameClientComponent.GroupInviteFriendStatus Status
        {
            set
            {
                status = value;
            }
            get
            {
                return status;
            }
        }

        public GameMode InviteGameMode
        {
            set
            {
                inviteGameMode = value;
            }
        }
    }
}
