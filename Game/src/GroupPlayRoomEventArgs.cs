using Ixtarex.OnlinePlatform;
using System;

namespace Game
{
    /// <summary>
    /// Data for the play room event which includes data about the play room
    /// <seealso cref="EventArgs"/>
    /// </summary>
    public class GroupPlayRoomEventArgs : EventArgs
    {
        /// <summary>
        /// Public and writable, so handlers can replace the room. A null room from the constructor
        /// is stored as is.
        /// </summary>
        public Room RoomInfo;

        /// <summary>
        /// Creates new instance of PlayRoomEventArgs
        /// </summary>
        /// <param name="roomInfo"></param>
        public GroupPlayRoomEventArgs(Room roomInfo)
        {
            RoomInfo = roomInfo;
        }
    }
}
