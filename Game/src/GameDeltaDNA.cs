/*
 * Extends the DDNA analytics client with an engagement event and push notification registration.
 * OnEngagementReceived turns a config dictionary into a Boxclient engagement named
 * pushNotificationRegistration that carries the config's push notification token. It then hands
 * that engagement to TriggerEngagement. Init passes the user id on to the base client.
 */
using Ixtarex.Collections;
using Ixtarex.DeltaDNA;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Aspects;
using Ixtarex.OnlinePlatform;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Game
{
    public class GameDeltaDNA : DDNA, IFastAccess
    {
        public delegate void EngagementDelegate(Dictionary<string, object> config);
        /// <summary>
        /// Custom add and remove accessors route subscribers onto the private _OnEngagement
        /// delegate; removing a handler that was never added leaves the delegate unchanged.
        /// </summary>
        public event EngagementDelegate OnEngagement
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                _OnEngagement += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                _OnEngagement -= value;
            }
        }
        private EngagementDelegate _OnEngagement;

        private TaskCompletionSource<bool> pnRegistrationTCS;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Init(string userId = null)
        {
            // The SDK records the events from now on for that player.
            base.Init(userId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPushNotificationToken(object sender, string token)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetPushNotificationTokenAndRegister(string userId)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TriggerEngagement(Engagement engagement)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnEngagementReceived(Dictionary<string, object> config)
        {
            var engagement = new Engagement(ENGAGE_FLAVOUR.Boxclient, "pushNotificationRegistration");
            // The dictionary indexer throws KeyNotFoundException when the config lacks
            // pushNotificationToken, so the engagement is never triggered in that case.
            engagement.AddParam("pushNotificationToken", config["pushNotificationToken"]);

            TriggerEngagement(engagement);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnterSection(string section)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessEngagementResponse(Engagement response)
        {
        }
    }
}
