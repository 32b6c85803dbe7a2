namespace UserInterface.Bridges.Leaderboards
{
    /// <summary>
    /// The MOBA's leaderboards, by their ids: the whole MOBA's and each champion role's.
    /// </summary>
    public enum LeaderboardNames
    {
        MobaPVP,
        MobaPVP_Support,
        MobaPVP_Jungler,
        MobaPVP_Midlaner,
        MobaPVP_Carry,
    }
}
