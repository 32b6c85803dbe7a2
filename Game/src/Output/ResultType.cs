namespace Game.Output
{
    /// <summary>
    /// How a balance-test fight ended (a test's expected and actual result).
    /// </summary>
    public enum ResultType
    {
        Victory,
        Defeat,
        Timeout,
        Error,
    }
}
