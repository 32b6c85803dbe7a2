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
    /// An item the list no longer shows: its index and the item. The first argument (a place
    /// among the shown items or an index, as the callers pass it) is not kept.
    /// </summary>
    public class ItemDisposedEventArgs : ListViewItemEventArgs
    {
        public ItemDisposedEventArgs(int index, int itemIndex, Ixtarex.Engine.UI.Flash.Display.DisplayObject item)
            : base(item, itemIndex, null)
        {
        }
    }
}
