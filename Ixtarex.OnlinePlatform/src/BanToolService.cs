using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using Ixtarex.Logs;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Client for ban tool campaigns under the relative base path /v2.0/0/BanTool/. The base
    /// constructor gets no credential or password; the ban tool account is supplied afterwards
    /// through the two write-only properties.
    /// </summary>
    public class BanToolService : Service
    {
        /// <summary>
        /// Account name of the ban tool
        /// </summary>
        private string banToolCredential;

        /// <summary>
        /// Password of the ban tool
        /// </summary>
        private string banToolPassword;

        /// <summary>
        /// Write-only: the account name and password can be set from outside but never read back
        /// through this class.
        /// </summary>
        public string BanToolCredential { set { banToolCredential = value; } }
        public string BanToolPassword { set { banToolPassword = value; } }

        /// <summary>
        /// Every request from this service carries the API key header given here, whatever account
        /// is set later.
        /// </summary>
        public BanToolService() : 
            base(
                              baseUrl: "/v2.0/0/BanTool/",
                              credential: null,
                              password: null,
                              headerKey: "X-Ixtarex-API-Key",           // assign api key
                              headerValue: "<API_KEY>" // value for api key
            )
        {
            // The base path sits on the host of BanToolApi.BanToolUrl, the setting that points
            // the tool at its server.
            this.url = new Uri(BanToolApi.BanToolUrl, BaseUrl).ToString();
        }


        /// <summary>
        /// Custom search tool
        /// 
        /// GET/campaign/search
        /// </summary>
        /// 
        /// <param name="page">current page</param>
        /// <param name="id">identifier</param>
        /// <param name="creatorEmailAddress">creator email address</param>
        /// <param name="action">action done by the email address</param>
        /// <param name="startDate">start date</param>
        /// <param name="endDate">end date</param>
        /// <param name="pageLimit">page limit</param>
        /// <param name="campaignAccountsType">campaigns containing an account of this type</param>
        /// <param name="ct">cancelation token</param>
        /// <returns>string</returns>
        public async Task<string> CampaignSearchAsync(
            int page, 
            string id = null, 
            string creatorEmailAddress = null, 
            string action = null, 
            DateTime? startDate = null, 
            DateTime? endDate = null, 
            int? pageLimit = null, 
            List<string> campaignAccountsType = null,
            CancellationToken ct = default(CancellationToken))
        {
            FedRequestMessage requestMessage = new FedRequestMessage(HttpMethod.Get, this, "campaign/search");

            // Only page is always present; the other filters may be null and are passed through as
            // they are.
            requestMessage.AddQueryParameterString("page", page.ToString());
            requestMessage.AddQueryParameterString("id", id);
            requestMessage.AddQueryParameterString("creatorEmailAddress", creatorEmailAddress);
            requestMessage.AddQueryParameterString("action", action);
            // A null DateTime? or int? turns into an empty string through ToString(), not null, so
            // whether an empty parameter is sent depends on AddQueryParameterString. Non-null
            // dates follow the invariant culture format.
            requestMessage.AddQueryParameterString("startDate", startDate?.ToString(CultureInfo.InvariantCulture) ?? string.Empty);
            requestMessage.AddQueryParameterString("endDate", endDate?.ToString(CultureInfo.InvariantCulture) ?? string.Empty);
            requestMessage.AddQueryParameterString("pageLimit", pageLimit.ToString());
            requestMessage.AddQueryParameterListString("campaignAccountsType", campaignAccountsType);

            var response = await SocialSendAsync(requestMessage, ct);
            return response.ContentJson;
        }

        /// <summary>
        /// Get a campaign by id.
        ///
        /// 200 OK
        /// </summary>
        /// 
        /// <param name="id">identifier</param>
        /// <param name="ct">cancelation token</param>
        /// <returns>string</returns>
        public async Task<string> GetCampaignAsync(string id, CancellationToken ct = default(CancellationToken))
        {
            // The id is placed into the path unformatted and unescaped, so it must not hold
            // characters that have meaning in a URL path.
            FedRequestMessage requestMessage = new FedRequestMessage(HttpMethod.Get, this, string.Format("campaign/{0}", id));

            var response = await SocialSendAsync(requestMessage, ct);
            return response.ContentJson;
        }

        /// <summary>
        /// Create a campaign.
        ///        
        /// 200 OK
        /// </summary>
        /// 
        /// <param name="campaignAccountsType">list of strings</param>
        /// <param name="comment">comment</param>
        /// <param name="actions">list of actions</param>
        /// <param name="users">list of suspicious users</param>
        /// <param name="ct">cancelation token</param>
        /// <returns>string</returns>
        public async Task<string> PostCampaignAsync(
            List<string> campaignAccountsType, 
            string comment, 
            List<BanToolCampaign.SanctionType> actions, 
            List<SuspiciousUser> users,
            CancellationToken ct = default(CancellationToken))
        {
            FedRequestMessage requestMessage = new FedRequestMessage(HttpMethod.Post, this, "campaign");

            // The four values go in the request body under these exact keys; the key names must
            // match what the server expects.
            requestMessage.AddField("campaignAccountsType", campaignAccountsType);
            requestMessage.AddField("comment", comment);
            requestMessage.AddField("actions", actions);
            requestMessage.AddField("users", users);

            var response = await SocialSendAsync(requestMessage, ct);
            return response.ContentJson;
        }

        /// <summary>
        /// Delete all suspicious users with sanctions in a campaign.
        ///        
        /// 200 OK        
        /// </summary>
        /// 
        /// <param name="campaignAccountsType">list of strings</param>
        /// <param name="comment">comment</param>
        /// <param name="actions">list of actions</param>
        /// <param name="users">list of suspicious users</param>
        /// <param name="ct">cancelation token</param>
        /// <returns>string</returns>
        public async Task<string> PutCampaignAsync(
            List<string> campaignAccountsType, 
            string comment, 
            List<BanToolCampaign.SanctionType> actions, 
            List<SuspiciousUser> users, 
            CancellationToken ct = default(CancellationToken))
        {
            // Same path and same fields as PostCampaignAsync; only the HTTP method differs.
            FedRequestMessage requestMessage = new FedRequestMessage(HttpMethod.Put, this, "campaign");

            requestMessage.AddField("campaignAccountsType", campaignAccountsType);
            requestMessage.AddField("comment", comment);
            requestMessage.AddField("actions", actions);
            requestMessage.AddField("users", users);

            var response = await SocialSendAsync(requestMessage, ct);
            return response.ContentJson;
        }
    }
}
