namespace UserInterface.Bridges.Mission
{
    /// <summary>
    /// The result of a mission played against another player, as the game server answers it.
    /// </summary>
    public class MissionPvpResult
    {
        public const int RESULT_WIN = 0;
        public const int RESULT_LOSE = 1;
        public const int RESULT_CHEATED = 2;

        public int result;

        /// <summary>
        /// How much the player's arena score changed.
        /// </summary>
        public int arenaScoreDelta;
    }
}
