namespace Ixtarex.Engine
{
    /// <summary>
    /// A component that acts on the components of one group: the world tells it each component that
    /// enters or leaves its group.
    /// </summary>
    public interface IComponentSystem
    {
        ComponentGroup Group { get; }

        void OnComponentAdded(Component component);

        void OnComponentRemoved(Component component);

        /// <summary>
        /// The world tells the system it now belongs to (null once it has left it), before it tells
        /// the system its group's members; a system that needs not know its world leaves this as is.
        /// </summary>
        void OnOwnerWorldChanged(World world) { }
    }
}
