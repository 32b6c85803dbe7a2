using Ixtarex.Engine;
using Newtonsoft.Json.Linq;
using System;

namespace Game
{
    /// <summary>
    /// EventHandlerArgs class holding invitation details
    /// event InviteEvent
    /// </summary>
    public class GroupPlayRoomInviteEventArgs : EventArgs
    {
        /// <summary>
        /// player that invited the local player
        /// </summary>
        public string PlayerName;

        /// <summary>
        /// level of the player who invited the local player
        /// </summary>
        public int PlayerLevel;

        /// <summary>
        /// avatar url of player
        /// </summary>
        public string Avatar;

        /// <summary>
        /// facebook id of player
        /// </summary>
        public string FedId;

        /// <summary>
        /// fighter rating value of player
        /// </summary>
        public int MobaScore;

        /// <summary>
        /// round the friend is inviting me in
        /// </summary>
        public string RoomId;

        /// <summary>
        /// mode of invitation
        /// </summary>
        public GameMode Mode;

        /// <summary>
        /// type of invitation
        /// </summary>
        public GameClientComponent.GroupInviteType InviteType;

        /// <summary>
        /// difficulty of the room
        /// </summary>
        public Difficulty MultiplayerDifficulty;

        /// <summary>
        /// time at which the room was created
        /// </summary>
        public DateTime Created;

        /// <summary>
        /// status of the room, as the invitation reports it ("roomStatus": ready, busy, expired...)
        /// </summary>
        public string RoomStatus;

        /// <summary>
        /// create a new instance of invitation details
        /// </summary>
        /// <param name="rawData">
        /// data which will be serialized into the instance
        /// </param>
        public GroupPlayRoomInviteEventArgs(JObject rawData)
        {
            RawData = rawData;
            PlayerName = (string)rawData["name"];
            PlayerLevel = (int?)rawData["level"] ?? 0;
            Avatar = (string)rawData["avatar"];
            FedId = (string)rawData["fedId"];
            MobaScore = (int?)rawData["MOBAScore"] ?? 0;
            RoomId = (string)rawData["team"];
            Mode = (GameMode)((int?)rawData["gameMode"] ?? 0);
            InviteType = (GameClientComponent.GroupInviteType)((int?)rawData["inviteType"] ?? 0);
            MultiplayerDifficulty = (Difficulty)((int?)rawData["difficulty"] ?? 0);
            RoomStatus = (string)rawData["roomStatus"];
        }

        /// <summary>
        /// The invitation's data as received, by the keys its sender and receiver gave it.
        /// </summary>
        public readonly JObject RawData;
    }
}
