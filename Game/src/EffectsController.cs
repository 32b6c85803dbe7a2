namespace Game
{
    /// <summary>
    /// The device's effects performance tier. On LowEnd the effects flagged for low-end devices
    /// are dropped (MenuCharacterVFXComponent). Standard unless the game's settings set it.
    /// </summary>
    static class EffectsController
    {
        public enum PerformanceTier
        {
            Standard,
            LowEnd
        }

        public static PerformanceTier PerformanceTierSetting { get; set; }
    }
}
