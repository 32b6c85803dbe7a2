namespace UserInterface.Menus.SOLO.Adventure
{
    /// <summary>
    /// The state the adventure menu is in (Adventure._currentState); no caller names a value yet.
    /// </summary>
    public enum AdventureMenuState
    {
    }
}
