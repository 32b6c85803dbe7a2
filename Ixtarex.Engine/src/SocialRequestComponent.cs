/*
 * Declares a social request component that adds no members of its own beyond what
 * SocialBaseComponent provides.
 */
#define _PROFILER_
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Ixtarex.Engine
{
    public class SocialRequestComponent : SocialBaseComponent, IFastAccess
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SocialRequestComponent()
        {
        }
    }
}
