using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Handler of the world's AnyComponentAdded and AnyComponentRemoved events.
    /// </summary>
    public delegate void ComponentItemDelegate(ComponentListItemArgs e);

    /// <summary>
    /// A component that entered or left the component list of a game object.
    /// </summary>
    public class ComponentListItemArgs : EventArgs
    {
        public ComponentListItemArgs(ObservableComponentList list, GameObject gameObject, Component component)
        {
            List = list;
            GameObject = gameObject;
            Component = component;
        }

        /// <summary>
        /// The list that changed.
        /// </summary>
        public ObservableComponentList List { get; private set; }

        /// <summary>
        /// The game object that owns the list.
        /// </summary>
        public GameObject GameObject { get; private set; }

        /// <summary>
        /// The component added or removed.
        /// </summary>
        public Component Component { get; private set; }

        /// <summary>
        /// The component added or removed (Component).
        /// </summary>
        public Component Value
        {
            get { return Component; }
        }
    }
}
