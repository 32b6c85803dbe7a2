using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The requests to the game server, by what they ask.
    /// </summary>
    public enum RequestType
    {
        GetServerURL,
    }

    /// <summary>
    /// A request to the game server (MainGame's address): GET {server}/{type}.
    /// </summary>
    public class HTTPRequest
    {
        static readonly HttpClient client = new HttpClient();

        readonly RequestType type;

        protected HTTPRequest(RequestType type)
        {
            this.type = type;
        }

        /// <summary>
        /// The request of the type, of its own class where it has one.
        /// </summary>
        public static HTTPRequest Create(RequestType type)
        {
            if (type == RequestType.GetServerURL)
                return new GetServerURLRequest();
            return new HTTPRequest(type);
        }

        /// <summary>
        /// Whether the server answered (2xx), and the JSON object it answered with, as
        /// dictionaries, lists and values; a request that fails answers false and an empty one.
        /// </summary>
        public async Task<Tuple<bool, Dictionary<string, object>>> SendRequestAsync()
        {
            try
            {
                using (var response = await client.GetAsync(MainGame.Instance.GameServerUrl.TrimEnd('/') + "/" + type))
                {
                    if (!response.IsSuccessStatusCode)
                        return Tuple.Create(false, new Dictionary<string, object>());
                    var body = JObject.Parse(await response.Content.ReadAsStringAsync());
                    return Tuple.Create(true, (Dictionary<string, object>)Plain(body));
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is Newtonsoft.Json.JsonException)
            {
                Log.Error("[HTTPRequest] " + type + " failed", exception: e);
                return Tuple.Create(false, new Dictionary<string, object>());
            }
        }

        static object Plain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    return ((JObject)token).Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JTokenType.Array:
                    return token.Select(Plain).ToList();
                default:
                    return ((JValue)token).Value;
            }
        }
    }

    /// <summary>
    /// The list of game servers, by country ("data": country and address of each).
    /// </summary>
    public class GetServerURLRequest : HTTPRequest
    {
        public GetServerURLRequest()
            : base(RequestType.GetServerURL)
        {
        }
    }
}
