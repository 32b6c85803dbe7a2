using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Handler of the world's AnyObjectAdded and AnyObjectRemoved events.
    /// </summary>
    public delegate void ChildItemDelegate(GameObjectListItemArgs e);

    /// <summary>
    /// A game object that entered or left the children of another game object.
    /// </summary>
    public class GameObjectListItemArgs : EventArgs
    {
        public GameObjectListItemArgs(ObservableGameObjectList list, GameObject parent, GameObject gameObject)
        {
            List = list;
            Parent = parent;
            GameObject = gameObject;
        }

        /// <summary>
        /// The list that changed.
        /// </summary>
        public ObservableGameObjectList List { get; private set; }

        /// <summary>
        /// The game object that owns the list; null for the world's root objects.
        /// </summary>
        public GameObject Parent { get; private set; }

        /// <summary>
        /// The game object added or removed.
        /// </summary>
        public GameObject GameObject { get; private set; }
    }
}
