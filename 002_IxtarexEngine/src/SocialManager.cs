#define _PROFILER_
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The manager of the social components, held under its own object.
    /// </summary>
    public class SocialManager : ManagerBase, IFastAccess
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

        /////////////////////////////////////////////
        ///// EVENT ARGTS
        /////////////////////////////////////////////  
        public class SocialEventArgs : RoutedEventArgs
        {
            public readonly SocialComponent Social;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public SocialEventArgs(SocialComponent socialComponent)
            {
                Social = socialComponent;
            }
        }
    }
}
