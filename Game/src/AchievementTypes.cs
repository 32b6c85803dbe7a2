namespace Game
{
    /// <summary>
    /// The names of the MOBA achievement kinds: an achievement's id starts with its kind's name.
    /// </summary>
    public static class AchievementTypes
    {
        public const string MOBA_WEEKLY = "MOBA_WEEKLY";
        public const string MOBA_DIALY = "MOBA_DAILY";
    }
}
