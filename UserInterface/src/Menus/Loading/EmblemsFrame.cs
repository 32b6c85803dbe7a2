namespace UserInterface.Menus.Loading
{
    /// <summary>
    /// The corner of a loading item's frame its emblems stand in (none: the item has no emblems).
    /// </summary>
    public enum EmblemsFrame
    {
        None,
        TopLeft,
        TopRight,
    }
}
