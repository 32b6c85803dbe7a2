using System.Collections.Generic;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// A request to the federation described step by step: its method, its API path, its body,
    /// its query and the session it is sent with. A FedRequestMessage is made from it.
    /// </summary>
    public class SecureRequestInfo
    {
        public HttpMethod Action { get; private set; }

        public string API { get; private set; }

        public object Body { get; private set; }

        public Session Session { get; private set; }

        public List<KeyValuePair<string, string>> QueryParams { get; } = new List<KeyValuePair<string, string>>();

        public SecureRequestInfo SetAction(HttpMethod action)
        {
            Action = action;
            return this;
        }

        public SecureRequestInfo SetAPI(string api)
        {
            API = api;
            return this;
        }

        /// <summary>
        /// The body, sent serialized as JSON.
        /// </summary>
        public SecureRequestInfo SetBody(object body)
        {
            Body = body;
            return this;
        }

        /// <summary>
        /// Each value goes to the query under the key at its index.
        /// </summary>
        public SecureRequestInfo SetQueryParams(string[] keys, string[] values)
        {
            for (int i = 0; i < values.Length && i < keys.Length; i++)
            {
                QueryParams.Add(new KeyValuePair<string, string>(keys[i], values[i]));
            }
            return this;
        }

        /// <summary>
        /// Without a session the request is sent session-less.
        /// </summary>
        public SecureRequestInfo SetSession(Session session)
        {
            Session = session;
            return this;
        }
    }
}
