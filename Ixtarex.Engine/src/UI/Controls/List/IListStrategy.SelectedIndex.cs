namespace Ixtarex.Engine.UI.Controls.List
{
    /// <summary>
    /// The selected index of a list's strategy (IListStrategy is not partial, so the member stands
    /// beside it, for each strategy).
    /// </summary>
    public static class ListStrategySelectedIndex
    {
        extension(IListStrategy strategy)
        {
            /// <summary>
            /// The index of the selectable item the list last found nearest to where it stands
            /// (SelectedIndexByItemIndex).
            /// </summary>
            public int SelectedIndex
            {
                get { return strategy.SelectedIndexByItemIndex; }
            }
        }
    }
}
