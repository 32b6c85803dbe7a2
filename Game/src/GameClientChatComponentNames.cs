namespace Game
{
    /// <summary>
    /// Names of the entry points a client chat component runs on its server-side chat.
    /// </summary>
    public static class GameClientChatComponentNames
    {
        /// <summary>
        /// The server-side chat's entry points.
        /// </summary>
        public static class EntryPoints
        {
            /// <summary>
            /// Shuts the server-side chat down (leaves its room).
            /// </summary>
            public const string KILL_SERVER = "KillServer";
        }
    }
}
