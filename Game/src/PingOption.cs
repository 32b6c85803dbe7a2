namespace Game
{
    /// <summary>
    /// How a player receives a kind of MOBA ping: from everyone, from nobody, or from the players
    /// it has not muted.
    /// </summary>
    public enum PingOption
    {
        Enabled,
        Disabled,
        Whitelist
    }
}
