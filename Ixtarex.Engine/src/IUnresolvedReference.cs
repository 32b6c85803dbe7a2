namespace Ixtarex.Engine
{
    /// <summary>
    /// A reference to a game object or a component kept by its path or id, to be looked up later.
    /// </summary>
    public interface IUnresolvedReference
    {
        bool Valid { get; }
    }
}
