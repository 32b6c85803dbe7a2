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
    }
}
