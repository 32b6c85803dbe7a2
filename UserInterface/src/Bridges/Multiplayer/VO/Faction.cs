namespace UserInterface.Bridges.Multiplayer.VO
{
    /// <summary>
    /// The team prefixes a MOBA room gives its players (PlayerVO.Prefix).
    /// </summary>
    public static class Faction
    {
        public const string TEAM_RED_PREFIX = "red";
        public const string TEAM_BLUE_PREFIX = "blue";
    }
}
