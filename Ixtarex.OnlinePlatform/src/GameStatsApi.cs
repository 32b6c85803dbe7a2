/*
 * Static class: it can't be instantiated or inherited, only hold static members.
 */
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Timers;
using Newtonsoft.Json;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform {
    public static class GameStatsApi {
    }
}
