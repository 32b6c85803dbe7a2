namespace UserInterface.Menus.Inventory
{
    /// <summary>
    /// The tabs of the collection book.
    /// </summary>
    public enum CollectionBookTab
    {
        Champions,
        Outfits,
    }
}
