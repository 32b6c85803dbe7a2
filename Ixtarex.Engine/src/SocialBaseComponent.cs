#define _PROFILER_
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;
// The engine signals a hot reload when it reloads the game assemblies.
using HotReload = Ixtarex.Engine.ComponentAssemblies;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Base for the social components, which share the one native social library. On creation it
    /// registers OnHotReload with HotReload, after the base setup has run.
    /// </summary>
    public class SocialBaseComponent : UserComponentBase, IFastAccess
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            base.OnCreate();
            HotReload.Signal(OnHotReload);
        }

        /// <summary>
        /// The game assemblies were reloaded: the social library's requests still pending were
        /// made by the code from before the reload, so they are cancelled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnHotReload()
        {
            socialLib.CancelAllRequests();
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
