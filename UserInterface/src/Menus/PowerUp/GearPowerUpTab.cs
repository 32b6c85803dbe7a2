namespace UserInterface.Menus.PowerUp
{
    /// <summary>
    /// The gear power-up menu's tabs: powering up, and rerolling sub stats.
    /// </summary>
    public enum GearPowerUpTab
    {
        PowerUp,
        SubStatsReroll,
    }
}
