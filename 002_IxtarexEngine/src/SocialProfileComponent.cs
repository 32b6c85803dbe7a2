#define _PROFILER_
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Social component that exposes SocialProfileUpdated, whose handlers receive the sending
    /// component and the updated SocialProfile.
    /// </summary>
    public class SocialProfileComponent : SocialBaseComponent, IFastAccess
    {
        public delegate void SocialProfileUpdatedHandler(SocialProfileComponent sender, Ixtarex.OnlinePlatform.SocialProfile socialProfile);
        public event SocialProfileUpdatedHandler SocialProfileUpdated;

       

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SocialProfileComponent()
        {
        }
    }
}
