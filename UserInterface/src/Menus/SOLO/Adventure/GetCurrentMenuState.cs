namespace UserInterface.Menus.SOLO.Adventure
{
    /// <summary>
    /// Gives the state the adventure menu is in.
    /// </summary>
    internal delegate AdventureMenuState GetCurrentMenuState();
}
