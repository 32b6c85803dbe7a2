/*
 * Adds an extension method on CancellationToken that also takes the JSON request the check
 * concerns.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
    public static class CancellationTokenExtension
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ThrowIfCancellationRequested(this CancellationToken token, JObject request)
        {
        }
    }
}
