using Ixtarex;
using Ixtarex.Util;

using System.Net.Http;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

using Ixtarex.Collections;
using System.Security.Cryptography;


namespace Ixtarex.OnlinePlatform
{
    public static class SocialApi
    {
        public enum RequestOperation
        {
            accept,
            reject,
            ignore
        }
    }

    /// <summary>
    /// Error is 0, so an unset LinkAction means error rather than either relink.
    /// </summary>
    public enum LinkAction
    {
        error,
        relink,
        relink_all
    }
}
