using System;

namespace Ixtarex.Engine.Physics
{
    /// <summary>
    /// One bit a collision layer: bit n set means "collides with layer n".
    /// </summary>
    [Flags]
    public enum CollisionMask
    {
    }
}
