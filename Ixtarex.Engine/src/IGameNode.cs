namespace Ixtarex.Engine
{
    /// <summary>
    /// A node of the object tree of a world: a game object or one of its components.
    /// </summary>
    public interface IGameNode
    {
        /// <summary>
        /// The game object the node hangs under: a component's object, or an object's parent.
        /// </summary>
        GameObject ParentNode { get; }
    }
}
