using System;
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
        /// <summary>
        /// Raised when the role is destroyed (its Destroying event): its actor lets it go.
        /// </summary>
        public event Action<Component> DestroyEvent
        {
            add { Destroying += value; }
            remove { Destroying -= value; }
        }
    }
}
