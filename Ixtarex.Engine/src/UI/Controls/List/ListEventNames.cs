namespace Ixtarex.Engine.UI.Controls.List
{
    /// <summary>
    /// The names a list runs its animations under.
    /// </summary>
    public static class ListEventNames
    {
        public const string ToNearest = "ToNearest";

        public const string Throw = "Throw";

        public const string AnimateToValue = "AnimateToValue";

        /// <summary>
        /// A touch begins on an item.
        /// </summary>
        public const string ItemTouch = "ItemTouch";
    }
}
