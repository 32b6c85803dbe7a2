namespace Game.Data
{
    /// <summary>
    /// What a balance-test entry runs: one test, a group, or a suite.
    /// </summary>
    public enum TestTypes
    {
        Undefined,
        Single,
        Group,
        Suite,
    }
}
