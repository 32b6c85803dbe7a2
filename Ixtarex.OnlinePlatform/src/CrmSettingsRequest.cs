using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    public partial class FedRequestMessage
    {
        /// <summary>
        /// Why OnResult refused the reply (an HTTP status code); 0 while none was refused.
        /// </summary>
        public int ErrorCode { get; protected set; }

        /// <summary>
        /// Takes the body of a successful reply; false refuses it, with ErrorCode set. A plain
        /// request takes any body.
        /// </summary>
        public virtual bool OnResult(string data)
        {
            return true;
        }
    }

    /// <summary>
    /// A section of the server settings (game_campaign, game_parameters), posted to the
    /// configuration service; the reply is the section.
    /// </summary>
    public class CrmSettingsRequest : FedRequestMessage
    {
        public CrmSettingsRequest(Session session, string section)
            : base(OnlineService.Configuration, section, session, new System.Collections.Generic.List<string>(), null, null, HttpMethod.Post, Federation.Protocol.HTTPS)
        {
        }

        /// <summary>
        /// The section received; null until a reply is taken.
        /// </summary>
        public JObject Response { get; private set; }

        /// <summary>
        /// A reply that is not a JSON object is refused (a body that is no JSON at all throws).
        /// </summary>
        public override bool OnResult(string data)
        {
            var section = JToken.Parse(data) as JObject;
            if (section == null)
            {
                ErrorCode = (int)HttpStatusCode.InternalServerError;
                return false;
            }
            Response = section;
            return true;
        }
    }

    public partial class Session
    {
        /// <summary>
        /// The request for the game's campaign settings.
        /// </summary>
        public CrmSettingsRequest GetCampaignFedReq()
        {
            return new CrmSettingsRequest(this, "game_campaign");
        }

        /// <summary>
        /// The request for the game's balance (its parameters).
        /// </summary>
        public CrmSettingsRequest GetGameBalanceReq()
        {
            return new CrmSettingsRequest(this, "game_parameters");
        }
    }

    /// <summary>
    /// One HttpClient shared by the requests sent outside a federation's handler.
    /// </summary>
    public static class HttpClientWithDefaults
    {
        static readonly HttpClient client = new HttpClient();

        public static Task<HttpResponseMessage> PostAsync(Uri uri, HttpContent content, CancellationToken ct)
        {
            return client.PostAsync(uri, content, ct);
        }
    }
}
