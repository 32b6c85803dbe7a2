namespace Ixtarex.Engine.UI.Controls.List
{
    /// <summary>
    /// Where a thrown list goes: where its value glides to, to the item the throw aims at (Index),
    /// or item by item from the right, stopping at the target (ItemFromRight).
    /// </summary>
    public enum ThrowCalculatesTo
    {
        Value,
        Index,
        ItemFromRight,
    }
}
