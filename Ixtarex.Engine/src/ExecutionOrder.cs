namespace Ixtarex.Engine
{
    /// <summary>
    /// The per-frame phase a component takes part in (Component.OrderType): the world keeps its
    /// method groups and render lists by it.
    /// </summary>
    public enum ExecutionOrder
    {
        None,
        Update,
        PhysicsUpdate,
        ConstantUpdate,
        Render,
        Render3DOpaque,
        Render3DTransparent,
    }
}
