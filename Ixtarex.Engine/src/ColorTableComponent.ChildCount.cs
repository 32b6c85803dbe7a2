namespace Ixtarex.Engine
{
    /// <summary>
    /// The children of a colour table's object (ColorTableComponent is not partial, so the member
    /// stands beside it).
    /// </summary>
    public static class ColorTableComponentChildCount
    {
        extension(ColorTableComponent colorTable)
        {
            /// <summary>
            /// How many children the table's game object has: a table with none is a leaf of the
            /// table tree.
            /// </summary>
            public int ChildCount
            {
                get { return colorTable.GameObject.ChildrenCount; }
            }
        }
    }
}
