using System.Net.Http;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Ixtarex.Util;
using Ixtarex.Logs;

namespace Ixtarex.OnlinePlatform {
    /// <summary>
    /// Static entry point for messaging calls, including the alert stream request AlertListener
    /// makes.
    /// </summary>
    public static class MessagingApi {
    }
}
