namespace Game
{
    /// <summary>
    /// The power-save flag as a performance profile's own (the settings read and set it there); it
    /// is the one PowerSaveMode flag the profile's level selection reads. An extension, so the
    /// profile's own code still names the PowerSaveMode class.
    /// </summary>
    public static class PerformanceProfilePowerSave
    {
        extension(GameLegacyPerformanceProfileComponent profile)
        {
            public bool PowerSaveMode
            {
                get { return Game.PowerSaveMode.Enabled; }
                set { Game.PowerSaveMode.Enabled = value; }
            }
        }
    }
}
