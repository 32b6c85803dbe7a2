/*
 * Holds a sent invite's expiry time and room id, both set through write-only properties and kept
 * in private fields.
 */
using Ixtarex.OnlinePlatform;
using System;

namespace Game
{
    /// <summary>
    /// Data class for the confirmation of a sent invite
    /// </summary>
    public class InviteSentConfirmationInfo
    {
        private DateTime expireTime;
        private string roomId;

        public Credential FriendCredential
        {
            set
            {
            }
        }

        /// <summary>
        /// Stored as given; no conversion to UTC or check against the current time is made.
        /// </summary>
        public DateTime ExpireTime
        {
            set
            {
                expireTime = value;
            }
        }

        public string RoomId
        {
            set
            {
                roomId = value;
            }
        }
    }
}
