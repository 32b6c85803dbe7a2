namespace Ixtarex.Engine
{
    /// <summary>
    /// The item of a component-list change as the world's handlers name it (ComponentListItemArgs
    /// is not partial, so the member stands beside it).
    /// </summary>
    public static class ComponentListItemArgsItem
    {
        extension(ComponentListItemArgs e)
        {
            /// <summary>
            /// The component added or removed (Component).
            /// </summary>
            public Component item
            {
                get { return e.Component; }
            }
        }
    }
}
