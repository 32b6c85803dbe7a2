using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Reading a reply: its status, and the values of its JSON body by key. A key that is missing
    /// (or a body that is not an object) gives null, false or the default asked for; with
    /// logMissing the absence is written to the log.
    /// </summary>
    public partial class JsonResponse
    {
        /// <summary>
        /// Reads the body of a reply and parses it as JSON; an empty body gives a null Token and a
        /// body that is not JSON is kept as a string value.
        /// </summary>
        public static async Task<JsonResponse> ReadFromHttpResponse(HttpResponseMessage response, CancellationToken ct = default(CancellationToken))
        {
            var text = response.Content == null ? string.Empty : await response.Content.AsString();
            ct.ThrowIfCancellationRequested();
            return new JsonResponse(response, Parse(text));
        }

        private static JToken Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            try
            {
                return JToken.Parse(text);
            }
            catch (JsonReaderException)
            {
                return new JValue(text);
            }
        }

        public HttpStatusCode statusCode
        {
            get { return HttpResponseMessage.StatusCode; }
        }

        public string statusText
        {
            get { return HttpResponseMessage.ReasonPhrase; }
        }

        /// <summary>
        /// The body's "message" (or "error"), else the reason phrase.
        /// </summary>
        public string Message
        {
            get { return getString("message", false) ?? getString("error", false) ?? statusText; }
        }

        public bool IsSuccessful
        {
            get { return HttpResponseMessage.IsSuccessStatusCode; }
        }

        public JToken Content
        {
            get { return Token; }
        }

        /// <summary>
        /// The body when it is an object, else null.
        /// </summary>
        public JObject ContentAsJObject
        {
            get { return Token as JObject; }
        }

        /// <summary>
        /// The body as JSON text; null when there is none.
        /// </summary>
        public string ContentJson
        {
            get { return Token == null ? null : Token.ToString(Formatting.None); }
        }

        /// <summary>
        /// The body's "result" value, or the whole body when it has none.
        /// </summary>
        public JToken Result
        {
            get { return getJToken("result", false) ?? Token; }
        }

        public T GetContentAsObject<T>()
        {
            return Token == null ? default(T) : Token.ToObject<T>();
        }

        public JObject GetPayloadAsJson()
        {
            return ContentAsJObject;
        }

        /// <summary>
        /// The value under key as a T: built by T's JToken constructor when it has one (Room),
        /// else by Json.NET.
        /// </summary>
        public T GetObject<T>(string key)
        {
            var token = getJToken(key, true);
            return token == null || token.Type == JTokenType.Null ? default(T) : token.ToSimpleObject<T>(null);
        }

        public List<T> GetObjects<T>(string key)
        {
            var array = getJToken(key, true) as JArray;
            return array == null ? new List<T>() : array.Select(x => x.ToSimpleObject<T>(null)).ToList();
        }

        /// <summary>
        /// Conversions of the simple values a reply holds.
        /// </summary>
        public static class Conv
        {
            /// <summary>
            /// A string as a T: an enum by name (case aside), else a Json.NET conversion; null
            /// gives default(T).
            /// </summary>
            public static T ToSimpleObject<T>(string value)
            {
                if (value == null)
                {
                    return default(T);
                }
                if (typeof(T).IsEnum)
                {
                    return (T)Enum.Parse(typeof(T), value, true);
                }
                return new JValue(value).ToObject<T>();
            }
        }

        /// <summary>
        /// The value under key; a null key gives the whole body.
        /// </summary>
        public JToken getJToken(string key, bool logMissing)
        {
            if (key == null)
            {
                return Token;
            }
            var obj = Token as JObject;
            var value = obj == null ? null : obj[key];
            if (value == null && logMissing)
            {
                Log.Debug("JsonResponse: no '" + key + "' in the reply of " + HttpResponseMessage.RequestMessage?.RequestUri, "Online");
            }
            return value;
        }

        public string getString(string key, bool logMissing)
        {
            var value = getJToken(key, logMissing);
            return value == null || value.Type == JTokenType.Null ? null : value.ToString();
        }

        public bool getBool(string key, bool defaultValue)
        {
            var value = getJToken(key, false);
            return value == null || value.Type == JTokenType.Null ? defaultValue : value.ToObject<bool>();
        }

        public DateTime getDateTime(string key, bool logMissing)
        {
            var value = getJToken(key, logMissing);
            return value == null || value.Type == JTokenType.Null ? default(DateTime) : value.ToObject<DateTime>();
        }

        public List<string> getStringList(string key, bool logMissing)
        {
            var value = getJToken(key, logMissing) as JArray;
            return value == null ? new List<string>() : value.Select(x => x.ToString()).ToList();
        }

        /// <summary>
        /// The object under key as a reply of its own (same status and headers), or null.
        /// </summary>
        public JsonResponse getJsonResponse(string key, bool logMissing)
        {
            var value = getJToken(key, logMissing);
            return value == null ? null : new JsonResponse(HttpResponseMessage, value);
        }

        public List<JsonResponse> getJsonResponseList(string key, bool logMissing)
        {
            var value = getJToken(key, logMissing) as JArray;
            return value == null ? null : value.Select(x => new JsonResponse(HttpResponseMessage, x)).ToList();
        }
    }
}
