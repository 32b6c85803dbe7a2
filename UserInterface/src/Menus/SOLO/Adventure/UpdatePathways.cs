namespace UserInterface.Menus.SOLO.Adventure
{
    /// <summary>
    /// Asks the adventure map to redraw the pathways between its nodes.
    /// </summary>
    internal delegate void UpdatePathways();
}
