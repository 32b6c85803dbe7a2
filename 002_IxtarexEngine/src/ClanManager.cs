#define _PROFILER_
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The manager of the clan components, held under its own object.
    /// </summary>
    public class ClanManager : ManagerBase, IFastAccess
    {
        GameObject managerRoot;

        protected override GameObject ManagerRoot
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return managerRoot;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            base.OnCreate();

            // The manager's own object is the root of the user objects it holds.
            managerRoot = GameObject;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Routed event payload that carries the clan component the event concerns.
        /// </summary>
        public class ClanEventArgs : RoutedEventArgs
        {
            public readonly ClanComponent Clan;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ClanEventArgs(ClanComponent clanComponent)
            {
                Clan = clanComponent;
            }
        }
    }
}
