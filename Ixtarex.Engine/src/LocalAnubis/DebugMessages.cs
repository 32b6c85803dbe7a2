namespace Ixtarex.Engine.LocalAnubis
{
    /// <summary>
    /// The codes of the errors the lobby tells its users, sent by name.
    /// </summary>
    public static class DebugMessages
    {
        public enum DebugMessage
        {
            /// <summary>
            /// The room the user was in is gone.
            /// </summary>
            RoomDestroyed
        }
    }
}
