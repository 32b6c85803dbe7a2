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
}
