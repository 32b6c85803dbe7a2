namespace Ixtarex.Engine
{
    /// <summary>
    /// Marks what takes part in collision handling (the physics component, legacy colliders).
    /// </summary>
    public interface ICollisionHandler
    {
    }
}
