using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using Ixtarex.Logs;
using Ixtarex.Util;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Provides access to AssetBundles subset of the Online V2 Assets Federation protocol.
    /// </summary>
    public class AssetsService : Service
    {
        /// <summary>
        /// 40000 milliseconds, which is 40 seconds.
        /// </summary>
        private const int AssetRequestTimeoutMilliseconds = 40000;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AssetsService()
        {
        }
    }
}
