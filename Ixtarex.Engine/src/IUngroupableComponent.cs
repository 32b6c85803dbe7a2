using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A component that leaves and joins component groups by itself and says so.
    /// </summary>
    public interface IUngroupableComponent
    {
        event Action<Component, ComponentGroup> GroupMembershipChanged;
    }
}
