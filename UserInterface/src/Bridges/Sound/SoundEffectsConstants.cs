namespace UserInterface.Bridges.Sound
{
    /// <summary>
    /// The labels of the interface's sound effects; each label is its own name in the sound bank.
    /// </summary>
    public static class SoundEffectsConstants
    {
        public const string STATS_INCREASE = "STATS_INCREASE";
        public const string EVOLVE = "EVOLVE";
        public const string PAGE_IN = "PAGE_IN";
    }
}
