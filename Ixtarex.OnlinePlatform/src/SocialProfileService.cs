/*
 * Wraps the social profile REST API. Each method builds a FedRequestMessage against the base URL
 * set in the constructor and sends it through the inherited SendAsync or SocialSendAsync. The
 * SendAsync callers check for a 2xx status before reading the JSON. Profile paths embed a
 * credential converted by CredConv.Base64Url. SocialGetSelf takes that credential as an argument,
 * while the two update methods use the current Auth value, which must be set before they are
 * called.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Net.Http;
using Ixtarex.OnlinePlatform;
using System.Threading;


namespace Ixtarex.OnlinePlatform
{
    public class SocialProfileService : Service
    {
        public SocialProfileService()
            : base()
        {
			// Reads the same environment variable as GamePortalService and SocialService, so all
			// three talk to one host.
			this.url = System.Environment.GetEnvironmentVariable("NP_SOCIAL_PROFILE_SERVICE_URL") + "/api/v1";
        }

        /// <summary>
        /// The game profiles that match a matcher (a JSON query on the profiles' fields), at most
        /// limit of them, with the search's overrides; each profile as the game stored it.
        /// </summary>
        public async Task<Newtonsoft.Json.Linq.JArray> SearchProfilesAsync(string matcher, int limit, System.Collections.Generic.Dictionary<string, string> overrides, CancellationToken ct = default(CancellationToken))
        {
            var request = new FedRequestMessage(HttpMethod.Post, this.url + "/profiles/search");
            request.content = new { matcher = matcher, limit = limit, profile_override = overrides };
            JsonResponse response = await this.SendAsync(request, ct);
            // Any status outside 200–299 becomes a RequestException; HttpStatusCode.Ambiguous is
            // 300, the first rejected code.
            if (response.statusCode < System.Net.HttpStatusCode.OK || response.statusCode >= System.Net.HttpStatusCode.Ambiguous)
            {
                throw new RequestException(response.statusCode, response.statusText, response.Message);
            }
            // A body that is not a JSON array, or a null token, yields an empty array rather than
            // null.
            return response.Token as Newtonsoft.Json.Linq.JArray ?? new Newtonsoft.Json.Linq.JArray();
        }

        public async Task<SocialProfile> SocialGetSelf(Credential credential, CancellationToken ct = default(CancellationToken))
        {
            FedRequestMessage request;
            // The converted credential is the path segment that selects whose profile is read.
            var uri = this.url + "/game/" + CredConv.Base64Url(credential) + "/api/profile/me";
            request = new FedRequestMessage(HttpMethod.Get, uri);

            JsonResponse response = await this.SendAsync(request, ct);

            // convert the response to cs format
            Ixtarex.OnlinePlatform.SocialProfile ret = new Ixtarex.OnlinePlatform.SocialProfile();


            if (response.statusCode < System.Net.HttpStatusCode.OK || response.statusCode >= System.Net.HttpStatusCode.Ambiguous)
            {
                throw new RequestException(response.statusCode, response.statusText, response.Message);
            }


            ret.id = response.getString("id", true);
            ret.platform_thid = response.getString("platform_thid", true);
            ret.name = response.getString("name", true);
            ret.created_at = response.getString("created_at", true);
            ret.updated_at = response.getString("updated_at", true);
            // merged_to is optional and is read only when present; its id and platform_thid are
            // then copied into the existing ret.merged_to object.
            JsonResponse mergedTo = response.getJsonResponse("merged_to", false);
            if (mergedTo != null)
            {
                ret.merged_to.id = mergedTo.getString("id", true);
                ret.merged_to.platform_thid = mergedTo.getString("platform_thid", true);
            }
            ret.deleted = response.getBool("deleted", false);
            // The returned profile keeps the credential it was requested with, not one read from
            // the response.
            ret.credentials = credential;
            List<JsonResponse> bans = response.getJsonResponseList("bans", false);
            if (bans != null)
            {
                List<String> reason = new List<string>();
                foreach (var i in bans)
                {
                    reason.Add(i.getString("ban", true));
                }
            }
           
            // Cancellation is checked again after parsing. A token cancelled by then throws
            // OperationCanceledException instead of returning the profile.
            ct.ThrowIfCancellationRequested();
            return ret;
        }

        public async Task SocialUpdateName(string name, string language, string country, CancellationToken ct = default(CancellationToken))
        {
            FedRequestMessage request;
            // Uses this.Auth.Value, so the name change applies to the current credential's
            // profile; Auth must hold a value.
            var uri = this.url + "/game/" + CredConv.Base64Url(this.Auth.Value) + "/api/profile/name";
            request = new FedRequestMessage(HttpMethod.Post, uri);
            request.content = new { name = name, language = language, country = country };

            // Sent through SocialSendAsync instead of SendAsync, and this method does no status
            // check of its own.
            await this.SocialSendAsync(request, ct);
            ct.ThrowIfCancellationRequested();
        }

        public async Task SocialUpdateStatusLine(string statusLine, CancellationToken ct = default(CancellationToken))
        {
            FedRequestMessage request;
            var uri = this.url + "/game/" + CredConv.Base64Url(this.Auth.Value) + "/api/profile/status_line";
            request = new FedRequestMessage(HttpMethod.Post, uri);
            // The status line travels under the JSON key "message", not "status_line".
            request.content = new { message = statusLine };

            await this.SocialSendAsync(request, ct);
            ct.ThrowIfCancellationRequested();
        }
    }
}
