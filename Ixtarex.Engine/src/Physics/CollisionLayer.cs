namespace Ixtarex.Engine.Physics
{
    /// <summary>
    /// A collision layer, by its position in the physics component's game layers (at most 32).
    /// </summary>
    public enum CollisionLayer
    {
    }
}
