namespace Ixtarex.Engine.UI.Controls.List
{
    /// <summary>
    /// What a list reports when it comes to rest: the item under its value, or the selectable item
    /// nearest to it (the list's selected value).
    /// </summary>
    public enum SnapType
    {
        Item,
        Value,
    }
}
