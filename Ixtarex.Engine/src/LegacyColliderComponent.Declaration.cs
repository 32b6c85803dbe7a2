using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Abstract, so only subclasses are instantiated. It acts as both a collision handler and a
    /// collider.
    /// </summary>
    public abstract partial class LegacyColliderComponent : Component, ICollisionHandler, ICollider, Ixtarex.Aspects.IFastAccess
    {
    }
}
