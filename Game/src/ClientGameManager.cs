namespace Game
{
    /// <summary>
    /// The client side of the game manager.
    /// </summary>
    public static class ClientGameManager
    {
        /// <summary>
        /// The phases of the client's preloading (no caller names a member).
        /// </summary>
        public enum PreloadPhase
        {
        }
    }
}
