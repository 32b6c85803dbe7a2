using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Clan client addressed at the host and port of the GamePortal service with "/" as base path,
    /// so routes such as "clan" and "clans" sit at the host root.
    /// </summary>
    public class ClanService : Service
    {
        public ClanService () : 
            base (
                OnlineService.GamePortal.GetHostPort(),                           // auto adjust url prefix
                "/",                                            // no project id require
                ClanGatewaySettings.Full.Credential, 
                ClanGatewaySettings.Full.Password, 
                ClanGatewaySettings.Full.HeaderKey, 
                ClanGatewaySettings.Full.HeaderValue
                )
        {
        }
        
        /// <summary>
        /// [POST] /clan - Create a Clan
        /// 
        /// A successful result will be the clan model
        /// 
        /// One profile can can have only one create clan. The limitation is in the DB.
        /// 
        /// 200 OK, 552 Undefined User
        /// </summary>
        /// 
        /// <param name="clanName">Clan Name</param>
        /// <param name="clanCategory">Clan Category</param>
        /// <param name="clanDescription">Clan Description</param>
        /// <param name="clanMaxSize">Clan Members Max Limit</param>
        /// <param name="clanMembership">Clan Membership</param>
        /// <param name="clanType">Clan Type</param>
        /// <param name="clanVisibility">Clan Visibility</param>
        /// <param name="clanAvatarUrl">Clan avatar url</param>
        /// <param name="score">Score</param>
        /// <param name="matchmakingScore">Matchmaking Score</param>
        /// <param name="recommendationScore">Recommendation Score</param>
        /// <param name="recommendationFilter">Recommendation Filter</param>
        /// <param name="daysOfflineBeforeDemotion">Days Offline Before Demotion</param>
        /// <param name="customParams">CustomParams</param>
        /// <param name="ct">cancellation token</param>
        /// <returns>Clan created</returns>
        public async Task<Clan> CreateClanAsync(
            string clanName, 
            string clanCategory, 
            string clanDescription, 
            int? clanMaxSize, 
            ClanMembership clanMembership, 
            ClanType clanType, 
            ClanVisibility clanVisibility, 
            string clanAvatarUrl, 
            int? score, 
            int? matchmakingScore, 
            int? recommendationScore, 
            string recommendationFilter, 
            int? daysOfflineBeforeDemotion, 
            CustomProperties customParams, 
            CancellationToken ct = default(CancellationToken))
        {
            FedRequestMessage requestMessage = new FedRequestMessage(HttpMethod.Post, this, "clan");

            requestMessage.AddField("clanName", clanName);
            requestMessage.AddField("clanCategory", clanCategory);
            requestMessage.AddField("clanDescription", clanDescription);
            requestMessage.AddField("clanMaxSize", clanMaxSize);
            requestMessage.AddField("clanMembership", clanMembership);
            requestMessage.AddField("clanType", clanType);
            requestMessage.AddField("clanVisibility", clanVisibility);
            requestMessage.AddField("clanAvatarUrl", clanAvatarUrl);
            requestMessage.AddField("score", score);
            // The server key is spelled "matchMakingScore" with a capital M, unlike the parameter;
            // keep the key exactly as is.
            requestMessage.AddField("matchMakingScore", matchmakingScore);
            requestMessage.AddField("recommendationScore", recommendationScore);
            requestMessage.AddField("recommendationFilter", recommendationFilter);
            requestMessage.AddField("daysOfflineBeforeDemotion", daysOfflineBeforeDemotion);
            // Custom properties are serialized to a JSON string first, so they travel as one
            // string field rather than a nested object. A null customParams is sent as the text
            // "null".
            requestMessage.AddField("customParams", JsonConvert.SerializeObject(customParams?.ToDictionary(property => property.Key, property => property.Value)));

            var response = await SendAsObjectAsync<Clan>(requestMessage, ct);
            return response.Value;
        }
        
        /// <summary>
        /// [GET] /clan/{clanId} - Get an existing Clan
        /// 
        /// A successful result will return the clan model
        /// 
        /// 200 OK
        /// </summary>
        /// 
        /// <param name="clanId">Clan Id</param>
        /// <param name="ct">cancellation token</param>
        /// <returns>Clan</returns>
        public async Task<Clan> GetClanAsync(string clanId, CancellationToken ct = default(CancellationToken))
        {
            // clanId is inserted unescaped into the path.
            FedRequestMessage requestMessage = new FedRequestMessage(HttpMethod.Get, this, string.Format("clan/{0}", clanId));

            var response = await SendAsObjectAsync<Clan>(requestMessage, ct);
            return response.Value;
        }
        
        /// <summary>
        /// [DELETE] /clan/{clanId}
        /// 
        /// Delete a clan
        /// 
        /// A successful result will return 200 OK
        /// 
        /// 200 OK, 640 Clan ID Incorrect
        /// </summary>
        /// 
        /// <param name="clanId">Clan Id</param>
        /// <param name="ct">cancellation token</param>
        /// <returns>HttpResponseMessage</returns>
        public async Task<HttpResponseMessage> DeleteClanAsync(string clanId, CancellationToken ct = default(CancellationToken))
        {
            FedRequestMessage requestMessage = new FedRequestMessage(HttpMethod.Delete, this, string.Format("clan/{0}", clanId));

            // The raw HttpResponseMessage is returned so callers can read codes such as 640
            // themselves.
            return (await base.SendAsync(requestMessage, ct)).HttpResponseMessage;
        }
        
        /// <summary>
        /// [GET] /clan/chat/ - Get connection info to chat
        /// 
        /// This method will create the connection info to chat.
        /// 
        /// A successful result will return the success.
        /// 
        /// 200 OK
        /// </summary>
        /// 
        /// <param name="clanId">Clan Id</param>
        /// <param name="credential">Credential</param>
        /// <param name="ct">cancellation token</param>
        /// <returns>MemberInClan. Include the credential</returns>
        public async Task<ClanMember> GetClanChatInfoAsync(string clanId, Credential credential, CancellationToken ct = default(CancellationToken))
        {
            // The credential is written into the query string through its ToString() and is not
            // escaped, unlike the query parameters built elsewhere in this class.
            FedRequestMessage requestMessage = new FedRequestMessage(HttpMethod.Get, this, string.Format("clan/chat/{0}?credential={1}", clanId, credential));

            var response = await SendAsync(requestMessage, ct);

            ClanMember memberInClan = response.Content.ToObject<ClanMember>();

            return memberInClan;            
        }
        
        /// <summary>
        /// [POST] /clan/{clanId} - Update Clan Data
        /// 
        /// Update a clan metadata.
        /// 
        /// A successful result will return the clan model.
        /// 
        /// Then use the server model, re-submit the editable fields changed with the detect instance you want to change. 
        /// We will preserve the previous other unchanged attributes. Please, be sure that you are sending at least one 
        /// attribute you want to learn.
        /// 
        /// ClanName, ClanDescription, ClanType and Visibility cannot be updated after the clan creation. Please, refer
        /// to us if you want to change such attributes in this level.
        /// 
        /// 200 OK, 640 Clan ID Incorrect
        /// </summary>
        /// 
        /// <param name="clanId">Clan Id</param>
        /// <param name="clanField">Clan Field to be Incremented</param>
        /// <param name="clanFieldIncrementBy">Clan Value to Increment</param>
        /// <param name="loadMembers">Load Clan Members</param>
        /// <param name="ct">cancellation token</param>
        /// <returns>Clan modified</returns>
        public async Task<Clan> UpdateClanDataAsync(string clanId, string clanField, int clanFieldIncrementBy, bool loadMembers, CancellationToken ct = default(CancellationToken))
        {
            // Same POST method as CreateClanAsync; only the clan id in the path makes this an
            // update.
            FedRequestMessage requestMessage = new FedRequestMessage(HttpMethod.Post, this, string.Format("clan/{0}", clanId));

            requestMessage.AddField("clanField", clanField);
            requestMessage.AddField("clanFieldIncrementBy", clanFieldIncrementBy);
            requestMessage.AddField("loadMembers", loadMembers);

            // Stays null when the request fails, so a failed update gives null and not an
            // exception.
            Clan clan = null;
            var response = await base.JsonCachedSendAsync(requestMessage, ct);
            if (response.IsSuccessful)
            {
                clan = response.GetContentAsObject<Clan>();

                // Only runs after a successful update; a failed one leaves the cached GET
                // responses as they were.
                await InvalidateHttpGetCacheAsync(ct);
            }
            
            return clan;
        }


        /// <summary>
        /// GET /clans - Get all clans
        /// 
        /// Get clans with limit and offset.
        /// 
        /// 200 OK
        /// </summary>
        /// 
        /// <param name="category">Category</param>
        /// <param name="limit">Limit</param>
        /// <param name="offset">Offset</param>
        /// <param name="random">Random</param>
        /// <param name="ct">cancellation token</param>
        /// <returns>List<Clan></returns>
        public async Task<List<Clan>> GetClansAsync(string category, int limit, int offset, bool random, CancellationToken ct = default(CancellationToken))
        {
            FedRequestMessage requestMessage = new FedRequestMessage(HttpMethod.Get, this, "clans");

            requestMessage.AddQueryParameterString("category", category);
            requestMessage.AddQueryParameterString("limit", limit.ToString());
            requestMessage.AddQueryParameterString("offset", offset.ToString());
            // bool.ToString() gives "True" or "False" with a capital letter, so the server
            // receives e.g. random=True.
            requestMessage.AddQueryParameterString("random", random.ToString());

            var response = await SendAsync(requestMessage, ct);
            // The list is read from the "clans" property. If the body has no such key, the indexer
            // yields null and ToObject throws a NullReferenceException.
            return response.ContentAsJObject["clans"].ToObject<List<Clan>>();
        }

        /// <summary>
        /// GET /clans/search/{keywords} - Search for clans
        /// 
        /// Get clans given keywords.
        /// 
        /// 200 OK
        /// </summary>
        /// 
        /// <param name="keywords">keywords</param>
        /// <param name="category">Category</param>
        /// <param name="limit">Limit</param>
        /// <param name="offset">Offset</param>
        /// <param name="ct">cancellation token</param>
        /// <returns>List<Clan></returns>
        public async Task<List<Clan>> SearchClansAsync(string keywords, string category, int limit, int offset, CancellationToken ct = default(CancellationToken))
        {
            // Keywords are escaped because they form a path segment, e.g. "red dragons" becomes
            // "red%20dragons". A null keywords makes Uri.EscapeDataString throw
            // ArgumentNullException.
            FedRequestMessage requestMessage = new FedRequestMessage(HttpMethod.Get, this, string.Format("clans/search/{0}", Uri.EscapeDataString(keywords)));

            requestMessage.AddQueryParameterString("category", category);
            requestMessage.AddQueryParameterString("limit", limit.ToString());
            requestMessage.AddQueryParameterString("offset", offset.ToString());

            var response = await SendAsync(requestMessage, ct);
            return response.Content.ToObject<List<Clan>>();
        }

        /// <summary>
        /// [GET] /clans/matchmaking - Get matching clans given a score
        /// 
        /// A successful result will return a list of clans that match the given score
        /// 
        /// 200 OK
        /// </summary>
        /// 
        /// <param name="category">Category</param>
        /// <param name="limit">Limit</param>
        /// <param name="score">Score</param>
        /// <param name="ct">cancellation token</param>
        /// <returns>List<Clan></returns>
        public async Task<List<Clan>> MatchClansAsync(string category, int limit, int? score = null, CancellationToken ct = default(CancellationToken))
        {
            FedRequestMessage requestMessage = new FedRequestMessage(HttpMethod.Get, this, "clans/matchmaking");

            requestMessage.AddQueryParameterString("category", category);
            requestMessage.AddQueryParameterString("limit", limit.ToString());
            // A null score becomes an empty string, so no score value is sent.
            requestMessage.AddQueryParameterString("score", score.ToString());

            var response = await SendAsync(requestMessage, ct);
            return response.Content.ToObject<List<Clan>>();
        }

        /// <summary>
        /// [GET] /clans/recommendation - Get recommended clans given a score
        /// 
        /// A successful result will return a list of recommended clans
        /// 
        /// 200 OK
        /// </summary>
        /// 
        /// <param name="category">Category</param>
        /// <param name="limit">Limit</param>
        /// <param name="score">Score</param>
        /// <param name="filter">Filter</param>
        /// <param name="ct">cancellation token</param>
        /// <returns>List<Clan></returns>
        public async Task<List<Clan>> RecommendClansAsync(string category, int limit, int? score, string filter, CancellationToken ct = default(CancellationToken))
        {
            FedRequestMessage requestMessage = new FedRequestMessage(HttpMethod.Get, this, "clans/recommendation");

            requestMessage.AddQueryParameterString("category", category);
            requestMessage.AddQueryParameterString("limit", limit.ToString());
            // As in MatchClansAsync, a null score turns into an empty string.
            requestMessage.AddQueryParameterString("score", score.ToString());
            requestMessage.AddQueryParameterString("filter", filter);

            var response = await SendAsync(requestMessage, ct);
            return response.Content.ToObject<List<Clan>>();
        }

    }
}
