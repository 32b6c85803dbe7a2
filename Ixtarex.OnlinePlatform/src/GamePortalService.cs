using System;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using System.Threading;

namespace Ixtarex.OnlinePlatform
{
    public class GamePortalService : Service
    {
        /// <summary>
        /// This uses the same environment variable as the social profile service, so queries go to
        /// that host.
        /// </summary>
        public GamePortalService()
            : base ()
        {
            //Modify this in case you want to change the URL
			this.url = System.Environment.GetEnvironmentVariable("NP_SOCIAL_PROFILE_SERVICE_URL") + "/api/v1";
        }

        /// <summary>
        /// The caller's parameters object is modified: a "cred" entry is added to it before
        /// sending.
        /// </summary>
        public async Task<JsonResponse> Query(string request, RequestParameters parameters, CancellationToken ct = default(CancellationToken))
        {
            // Create the list of parameters to send (including credential)
            
            parameters.Add("cred", this.Auth.Value.ToBase64());

            // Create the message and send it to the back office
            FedRequestMessage webRequest = new FedRequestMessage(HttpMethod.Post, this.url + "/query/classic");
            // lang is converted from AuthService.Language via FromISO639_2, and token comes from
            // AuthService rather than Auth.
            webRequest.content = new
            {
                q = request,
                lang = LanguageCodes.FromISO639_2(this.AuthService.Language),
                token = this.AuthService.ClientToken,
                platform = this.Platform,
                pf = parameters
            };

            // The response is returned without a status check, so callers must inspect statusCode
            // themselves.
            JsonResponse jsonResponse = await this.SendAsync(webRequest, ct);
        
            return jsonResponse;
        }
    }
}
