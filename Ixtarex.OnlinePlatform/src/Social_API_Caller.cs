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

        /// <summary>
        /// The session the holos-session services are reached with: the session opened last.
        /// </summary>
        public static System.Threading.Tasks.Task<Session> GetHolosSession()
        {
            return System.Threading.Tasks.Task.FromResult(IxtarexOnline.CurrentSession.Session);
        }

        /// <summary>
        /// A listener of the relationship-status alerts (a shared session changed) of the session opened
        /// last; OnStart starts it.
        /// </summary>
        public static System.Threading.Tasks.Task<AlertListener> HolosSessionAlertListen()
        {
            return System.Threading.Tasks.Task.FromResult(new AlertListener(IxtarexOnline.CurrentSession.Session) { alertType = AlertType.RelationshipStatus });
        }

        /// <summary>
        /// The holos-session alert (a session created, deleted or an invite) of the given session: the
        /// first one of its alert stream; null when there is none before the stream ends.
        /// </summary>
        public static async System.Threading.Tasks.Task<HolosSessionAlert> GetHolosSessionAlert(Session session)
        {
            var alert = await PlatformApi.FindAlert(session, new[] { AlertType.HolosSession }, found => true);
            return alert == null ? null : new HolosSessionAlert(alert);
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
