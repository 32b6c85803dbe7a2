#define _PROFILER_
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Base for the social components. On creation it registers OnHotReload with HotReload, after
    /// the base setup has run.
    /// </summary>
    public class SocialBaseComponent : UserComponentBase, IFastAccess
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            base.OnCreate();
            HotReload.Signal(OnHotReload);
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
