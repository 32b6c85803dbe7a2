/*
 * Declares a service type with no members beyond those inherited from Service.
 */
using Newtonsoft.Json.Linq;
using System.Net.Http;
using Ixtarex.Logs;

namespace Ixtarex.OnlinePlatform
{
    public class LeaderboardService: Service
    {
    }
}
