namespace Ixtarex.Engine.UI.Controls.List
{
    /// <summary>
    /// The events of a list's items: the item's index and its display object.
    /// </summary>
    public delegate void ItemCreatedDelegate(object sender, ListViewItemEventArgs e);

    public delegate void ItemDisposedDelegate(object sender, ListViewItemEventArgs e);

    public delegate void ItemDataDelegate(object sender, ListViewItemEventArgs e);

    public delegate void ItemTapDelegate(object sender, ListViewItemEventArgs e);

    public delegate void ItemHoldDelegate(object sender, ListViewItemEventArgs e);

    public delegate void ItemSelectDelegate(object sender, ListViewItemEventArgs e);

    public delegate void ItemDeselectDelegate(object sender, ListViewItemEventArgs e);

    /// <summary>
    /// An item the list no longer shows: its index (a list item's own, else itemIndex) and the
    /// item. The first argument (a place among the shown items or an index, as the callers pass
    /// it) is not kept.
    /// </summary>
    public class ItemDisposedEventArgs : ListViewItemEventArgs
    {
        public ItemDisposedEventArgs(int index, int itemIndex, Ixtarex.Engine.UI.Flash.Display.DisplayObject item)
            : base(item, (item as ListItem)?.Index ?? itemIndex, null)
        {
        }
    }

    /// <summary>
    /// An item the list shows (made, or given other data): its item index and the item. The
    /// second argument (the index the strategy maps its place to) is not kept.
    /// </summary>
    public class ItemCreatedEventArgs : ListViewItemEventArgs
    {
        public ItemCreatedEventArgs(int index, int itemIndex, Ixtarex.Engine.UI.Flash.Display.DisplayObject item)
            : base(item, index, (item as ListItem)?.ItemData?.Data)
        {
        }
    }
}
