using Ixtarex.Sequences;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Role that can be hosted by an ActorComponent.
    /// </summary>
    [Component("Animation/Role", false)]
    [Scriptable]
    public class RoleComponent : Component
    {
    }
}
