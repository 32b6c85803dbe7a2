namespace Ixtarex.Engine
{
    /// <summary>
    /// A component of a dynamic kind: it joins no component group (ComponentGroupTable leaves its
    /// type out, as it does delegate types).
    /// </summary>
    public abstract class DynamicComponent : Component
    {
    }
}
