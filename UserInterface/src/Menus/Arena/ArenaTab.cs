namespace UserInterface.Menus.Arena
{
    /// <summary>
    /// A tab of the arena menu.
    /// </summary>
    public enum ArenaTab
    {
    }
}
