namespace Ixtarex.Engine.LocalAnubis
{
    /// <summary>
    /// A lobby user's id under the names the lobby's servers read it by (RoomUser is not partial,
    /// so the members stand beside it).
    /// </summary>
    public static class RoomUserUser
    {
        extension(RoomUser roomUser)
        {
            /// <summary>
            /// The user's id (its Id).
            /// </summary>
            public string id
            {
                get { return roomUser.Id; }
            }

            /// <summary>
            /// The user the room user stands for: the local lobby keeps one RoomUser a user, so it
            /// is that user.
            /// </summary>
            public RoomUser User
            {
                get { return roomUser; }
            }

            /// <summary>
            /// The user's id, as the lobby's messages name it (its Id).
            /// </summary>
            public string UserId
            {
                get { return roomUser.Id; }
            }
        }
    }
}
