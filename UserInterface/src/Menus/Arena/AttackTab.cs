namespace UserInterface.Menus.Arena
{
    /// <summary>
    /// A sub-tab of the arena's attack tab.
    /// </summary>
    public enum AttackTab
    {
    }
}
