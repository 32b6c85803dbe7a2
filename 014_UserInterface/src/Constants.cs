namespace UserInterface
{
    /// <summary>
    /// Keys the UI looks up (localization ids, asset names).
    /// </summary>
    public static class Constants
    {
        public const string REWARDS = "REWARDS";
    }
}
