namespace Game
{
    /// <summary>
    /// The arena (MOBA) game mode's shared settings.
    /// </summary>
    public static class MOBAGameMode
    {
        /// <summary>
        /// The balance of the arena stat tables in use: the game database holds one.
        /// </summary>
        public const int CURRENT_BALANCE_INDEX = 0;

        /// <summary>
        /// Raised when the local player's pet starts its victory chase.
        /// </summary>
        public static event System.EventHandler VictoryChaseStartedEvent;

        /// <summary>
        /// The local player's pet started its victory chase: its listeners are told.
        /// </summary>
        public static void VictoryChaseStarted()
        {
            VictoryChaseStartedEvent?.Invoke(null, System.EventArgs.Empty);
        }
    }
}
