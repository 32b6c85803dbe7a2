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
    }
}
