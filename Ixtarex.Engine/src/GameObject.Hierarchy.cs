namespace Ixtarex.Engine
{
    /// <summary>
    /// The place of a game object in its tree, as the logs name it (GameObject is not partial, so
    /// the member stands beside it).
    /// </summary>
    public static class GameObjectHierarchy
    {
        extension(GameObject gameObject)
        {
            /// <summary>
            /// The names from the top of the tree down to the object, joined with '/' (its Path).
            /// </summary>
            public string Hierarchy
            {
                get { return gameObject.Path; }
            }
        }
    }
}
