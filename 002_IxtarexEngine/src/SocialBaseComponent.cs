#define _PROFILER_
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Base for the social components, which share the one native social library.
    /// </summary>
    public class SocialBaseComponent : UserComponentBase, IFastAccess
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            base.OnCreate();
        }

        protected static SocialLib_protected socialLib
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return SocialLib_protected.Instance; }
        }

        public bool IsConnected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return false;
            }
        }
    }
}
