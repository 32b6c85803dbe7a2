namespace UserInterface.Menus.Arena
{
    /// <summary>
    /// A sub-tab of the arena's rewards tab.
    /// </summary>
    public enum RewardsTab
    {
    }
}
