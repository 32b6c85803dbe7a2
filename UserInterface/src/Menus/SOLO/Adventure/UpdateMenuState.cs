namespace UserInterface.Menus.SOLO.Adventure
{
    /// <summary>
    /// Asks the adventure menu to refresh its state.
    /// </summary>
    internal delegate void UpdateMenuState();
}
