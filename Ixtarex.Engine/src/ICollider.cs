namespace Ixtarex.Engine
{
    /// <summary>
    /// Marks a component that has a collision shape (physics objects, legacy colliders).
    /// </summary>
    public interface ICollider
    {
    }
}
