/*
 * Holds the CRM server configuration as one shared JSON object, seeded from a baseline document,
 * and lets other components read it directly or wait for it. The refresh methods post request
 * messages through FedRequest, which turns the HTTP status, an empty body or the message's own
 * parse result into a ResultWithException. On success, the parsed response is stored under
 * game_campaign or game_parameters in that same JSON object. ServerConfigReceived calls its first
 * subscriber at once with the current config, and GetConfigDataAsync builds an awaitable on top of
 * that event.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Debug = Ixtarex.Util.Platform;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Component for retrieving and storing CRM server settings.
    /// </summary>
    [Component("Online Platform/Crm Server Settings", false)]
    [KeepInHeadlessMode(true)]
    public partial class CRMServerSettingsComponent : Component
    {
        /// <summary>
        /// Baseline configuration, parsed into configData when the component is constructed and
        /// again by GenerateDummyConfigData.
        /// </summary>
        private static readonly string SERVER_CONFIG = "{\"domain\":\"\",\"host\":\"\",\"port\":8090,\"game_code\":\"\",\"secret_key\":\"\",\"login_method\":[],\"publisher_ids\":[51],\"min_payment_interval\":10,\"campaign_info_interval\":120,\"game_params_interval\":0,\"crm_key\":\"\",\"sandbox_mode\":0,\"sandbox_secret\":\"\",\"last_update_time\":0,\"current_version\":48,\"max_tracking_events\":12e4,\"max_marketing_events\":12e4,\"max_analytics_events\":12e4,\"send_history_interval\":120,\"sync_time_url\":\"\",\"formatted_time\":\"\",\"geo_location_url\":\"\",\"device_platform\":\"Android\",\"os_version\":\"17.3.1\",\"device_model\":\"iPhone\",\"want_push\":1,\"privacy_policy_url\":\"\",\"sdk_ip\":\"\",\"sdk_mac\":\"\",\"sdk_os\":\"Android\",\"sdk_app_secret\":\"\",\"app_security_key\":\"\",\"sdk_debug\":true,\"social_connect_url\":\"\",\"__cofund_url\":\"\",\"update_app_url\":\"\", \"vas_portal_url\":\"\"}";
        
        private static readonly string DEFAULT_CONFIG_KEY = "SERVER_CONFIG";
        private static readonly string DEFAULT_CLIENTS_CONFIG_KEY = "CLIENT_CONFIG";
        /// <summary>
        /// Shared configuration object; the GameParameters and GameCampaign setters change it in
        /// place, so every holder of the reference returned by GetConfigData sees those updates.
        /// </summary>
        private JObject configData = JObject.Parse(SERVER_CONFIG);
        private JObject clientConfigData = null;

        /// <summary>
        /// Backing delegate for ServerConfigReceived; add and remove change it under a lock on this
        /// component.
        /// </summary>
        private EventHandler<Newtonsoft.Json.Linq.JObject> serverConfigReceived;

        /// <summary>
        /// Gets or sets Game Parameters
        /// </summary>
        public Newtonsoft.Json.Linq.JObject GameParameters
        {
            set
            {
                // Replaces the whole game_parameters entry without raising ServerConfigReceived.
                configData["game_parameters"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the Game Campaign
        /// </summary>
        public Newtonsoft.Json.Linq.JObject GameCampaign
        {
            set
            {
                configData["game_campaign"] = value;
            }
        }

        /// <summary>
        /// Event signaling that the server configuration has been received.
        /// </summary>
        public event EventHandler<JObject> ServerConfigReceived
        {
            add
            {
                // Only the first subscriber gets an immediate callback with the current config;
                // later subscribers join a delegate that is already non-null and get none.
                bool signal = false;

                lock(this)
                {
                    if(configData != null && serverConfigReceived == null)
                        signal = true;

                    serverConfigReceived += value;
                }

                // Invoked after the lock is released, so the handler does not run while holding
                // it.
                if(signal)
                    value(this, configData);
            }

            remove
            {
                lock(this)
                    serverConfigReceived -= value;
            }
        }

        /// <summary>
        /// Called when the component is created.
        /// Performs all necessary initializations.
        /// </summary>
        override protected void OnCreate()
        {
            base.OnCreate();

            if(!PlatformInfo.IsDevelopment && configData == null)
            {
                Log.Error("Engine is Release Mode, and no backend configuration was provided!");
                GenerateDummyConfigData();
            }
        }
        
        #region SERVER DATA MANIPULATION
        /// <summary>
        /// Without a backend configuration the baseline one stands in.
        /// </summary>
        private void GenerateDummyConfigData()
        {
            configData = JObject.Parse(SERVER_CONFIG);
        }

        /// <summary>
        /// The config received last, or null when none has come.
        /// </summary>
        public JObject GetConfigData()
        {
            return configData;
        }

        private async Task<JObject> GetConfigDataAsync(CancellationToken ct)
        {
            TaskCompletionSource<JObject> tcs = new TaskCompletionSource<JObject>();

            // Returns at once when a config is present; the event path below is used only when
            // configData is null.
            JObject config = GetConfigData();

            if(config != null)
                return config;
            //lambda
            EventHandler<JObject> handler = null;
            // The handler removes itself after the first delivery, and TrySetResult makes a later
            // call harmless if cancellation has already completed the task.
            handler = (sender, e) =>
            {
                tcs.TrySetResult(e);

                ServerConfigReceived -= handler;
            };

            ServerConfigReceived += handler;

            // Cancellation completes the task as cancelled and unsubscribes the handler; the using
            // block disposes the registration once the await finishes, whichever way it ends.
            using(ct.Register(() =>
                {
                    tcs.TrySetCanceled();
                    ServerConfigReceived -= handler;
                }))
            {
                return await tcs.Task;
            }
        }

        private async Task<ResultWithException> RefreshServerCampaignFedSingle(Session session, CancellationToken ct, bool giveUpOnFailure = false)
        {
            Exception exception;
            try
            {
                var fedGetCampaignMessage = session.GetCampaignFedReq();

                var response = await FedRequest(fedGetCampaignMessage, ct);
                if (response.Failed)
                {
                    return response;
                }
                // Reached only when FedRequest reported success, after the body was passed to the
                // message's OnResult.
                GameCampaign = fedGetCampaignMessage.Response;
                return response;
            }
            catch (Exception e)
            {
                exception = e;
            }

            // Exceptions from the request become failed results instead of propagating: CRM errors
            // keep their exception, JSON errors become the generic internal error code, and any
            // other exception is wrapped as is.
            if (exception is CRMException)
            {
                return new ResultWithException(false, exception as CRMException);
            }

            if (exception is Newtonsoft.Json.JsonException)
            {
                return new ResultWithException(false, ResultWithException.ERROR_INTERNAL_ERROR);
            }

            return new ResultWithException(false, exception);
        }

        /// <summary>
        /// Unlike the campaign refresh, this has no try/catch, so exceptions from the request reach
        /// the caller.
        /// </summary>
        private async Task<ResultWithException> RefreshServerGameParametersFedSingle(Session session, CancellationToken ct)
        {
            var fedGetGameBalanceMessage = session.GetGameBalanceReq();

            var res = await FedRequest(fedGetGameBalanceMessage, ct);
            if(res.Success)
            {
                GameParameters = fedGetGameBalanceMessage.Response;
            }

            return res;
        }

        /// <summary>
        /// Failure is reported in three ways: a non-success HTTP status yields that numeric status,
        /// an empty body yields NO_RESULT, and a body the message rejects yields the message's
        /// ErrorCode. The result is a success only when OnResult returns true.
        /// </summary>
        private async Task<ResultWithException> FedRequest(FedRequestMessage fedRequestMessage, CancellationToken ct)
        {
            // The response is disposed when the block exits, including on the early returns.
            using(HttpResponseMessage response = await HttpClientWithDefaults.PostAsync(fedRequestMessage.Uri, fedRequestMessage.PostContent, ct))
            {
                Debug.Log("response: [" + response + "]");
                if(!response.IsSuccessStatusCode)
                    return new ResultWithException(false, (int)response.StatusCode);

                string data = await response.Content.ReadAsStringAsync();

                if(string.IsNullOrEmpty(data))
                    return new ResultWithException(false, ResultWithException.NO_RESULT);



                var success = fedRequestMessage.OnResult(data);

                if (!success)
                {
                    return new ResultWithException(false, fedRequestMessage.ErrorCode);
                }

                return new ResultWithException(true);
            }
        }
        #endregion
    }
}
