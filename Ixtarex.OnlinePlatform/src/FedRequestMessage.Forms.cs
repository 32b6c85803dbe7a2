using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// The forms the services build their requests with: a method and a path under a Service's
    /// url, a method and a URL (absolute, or relative to the Federation), and the string-method form
    /// the session services use. Query parameters, form fields and JSON bodies are added here.
    /// </summary>
    public partial class FedRequestMessage
    {
        private static int lastId;

        private readonly int id = Interlocked.Increment(ref lastId);

        private readonly Stopwatch stopwatch = Stopwatch.StartNew();

        private readonly List<KeyValuePair<string, string>> queryParameters = new List<KeyValuePair<string, string>>();

        private object jsonContent;

        /// <summary>
        /// A request to path under the service's url, e.g. (Post, clanService, "clan"). The
        /// service's header and the session's token are added when the service sends it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FedRequestMessage(System.Net.Http.HttpMethod method, Service service, string path)
            : this(CombineUrl(service.url, path), service.Session)
        {
            this.Method = method;
        }

        /// <summary>
        /// An absolute URL is used as is, its query as written; a relative one ("/matchmaker/rooms/list",
        /// which on Unix would read as a file's URI) is resolved by the Federation that sends the request.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FedRequestMessage(System.Net.Http.HttpMethod method, string url)
            : this(Uri.TryCreate(url, UriKind.Absolute, out Uri absolute) && !absolute.IsFile ? absolute : null, null)
        {
            this.Method = method;
            if (this.requestUri == null)
            {
                this.path = url;
            }
        }

        /// <summary>
        /// The request a SecureRequestInfo describes: its API path is resolved by the Federation
        /// that sends it, as a relative URL is; log is what its lines are logged about.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FedRequestMessage(SecureRequestInfo info, object log)
            : this((Uri)null, info.Session)
        {
            this.Method = info.Action ?? HttpMethod.Get;
            this.path = info.API;
            foreach (var query in info.QueryParams)
            {
                AddQueryParameterString(query.Key, query.Value);
            }
            if (info.Body != null)
            {
                content = info.Body;
            }
            Log.Debug("Request " + this.Method + " " + info.API, "Online", log);
        }

        /// <summary>
        /// The string-method form: path under baseUrl, cancelled with ct; the caller's file and
        /// member name the request in the log.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FedRequestMessage(string method, string path, string baseUrl, bool withSession, CancellationToken ct,
            [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
            : this(CombineUrl(baseUrl, path), withSession ? IxtarexOnline.CurrentSession.Session : null)
        {
            this.Method = new System.Net.Http.HttpMethod(method);
            this.WrapperName = System.IO.Path.GetFileNameWithoutExtension(file);
            this.ActionName = member;
            ct.Register(this.Cancel);
        }

        /// <summary>
        /// A request under the service's url that names the credential it acts for in the
        /// X-Credential header.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FedRequestMessage createFedMessageV2WithHeader(System.Net.Http.HttpMethod method, Service service, string path, Credential credential)
        {
            var message = new FedRequestMessage(method, service, path);
            message.Headers.TryAddWithoutValidation("X-Credential", credential.FormattedCredential);
            return message;
        }

        /// <summary>
        /// The same with data as the request's body (text).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FedRequestMessage createFedMessageV2WithHeader(System.Net.Http.HttpMethod method, Service service, string path, Credential credential, string data)
        {
            var message = createFedMessageV2WithHeader(method, service, path, credential);
            message.Content = new StringContent(data ?? string.Empty, Encoding.UTF8);
            return message;
        }

        private static Uri CombineUrl(string baseUrl, string path)
        {
            return new Uri((baseUrl ?? string.Empty).TrimEnd('/') + "/" + (path ?? string.Empty).TrimStart('/'));
        }

        public int Id
        {
            get { return this.id; }
        }

        public Stopwatch Stopwatch
        {
            get { return this.stopwatch; }
        }

        public string WrapperName { get; set; }

        public string ActionName { get; set; }

        /// <summary>
        /// The source Cancel and Dispose cancel; Federation cancels it for every pending request.
        /// </summary>
        public CancellationTokenSource CancellationTokenSource
        {
            get { return this.cts; }
        }

        /// <summary>
        /// Cancels the requests bound to this one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Abort()
        {
            this.boundedRequests.ForEach(x => x.Cancel());
        }

        private static readonly System.Reflection.FieldInfo sendStatus =
            typeof(HttpRequestMessage).GetField("_sendStatus", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

        /// <summary>
        /// HttpClient marks a message as sent and refuses it a second time; the retries of
        /// RequestHandler send the same message again, so the mark is cleared before each.
        /// </summary>
        internal void AllowResend()
        {
            if (sendStatus != null)
            {
                sendStatus.SetValue(this, 0);
            }
        }

        /// <summary>
        /// The service the request was built for; default when it was built from a URI.
        /// </summary>
        public OnlineService OnlineService
        {
            get { return this.service; }
        }

        /// <summary>
        /// A request built without a session is sent for the given one.
        /// </summary>
        internal void Bind(Session session)
        {
            if (this.Session == null)
            {
                this.Session = session;
            }
        }

        internal Uri ResolvedUri
        {
            get { return this.requestUri; }
            set { this.requestUri = value; }
        }

        /// <summary>
        /// The full URL: the request's URI with the query parameters and, for requests without a
        /// body (GET, DELETE), the form fields appended.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<string> GetRequestString()
        {
            if (this.requestUri == null)
            {
                throw new InvalidOperationException("The request '" + this.path + "' has no URI; send it through a Federation.");
            }
            var query = new List<KeyValuePair<string, string>>(this.queryParameters);
            if (!HasBody)
            {
                query.AddRange(this.parameters.Select(x => new KeyValuePair<string, string>(x.Key, x.Value.StringValue)));
            }
            var builder = new StringBuilder(this.requestUri.AbsoluteUri);
            var separator = string.IsNullOrEmpty(this.requestUri.Query) ? '?' : '&';
            foreach (var pair in query)
            {
                builder.Append(separator).Append(Uri.EscapeDataString(pair.Key)).Append('=').Append(Uri.EscapeDataString(pair.Value ?? string.Empty));
                separator = '&';
            }
            return Task.FromResult(builder.ToString());
        }

        private bool HasBody
        {
            get { return this.Method != System.Net.Http.HttpMethod.Get && this.Method != System.Net.Http.HttpMethod.Delete && this.Method != System.Net.Http.HttpMethod.Head; }
        }

        /// <summary>
        /// Sends this request as method to path under its URI, with the headers and content given,
        /// through the current RequestHandler.
        /// </summary>
        public async Task<HttpResponseMessage> SendRequestAsync(System.Net.Http.HttpMethod method, string path, CancellationToken ct,
            Dictionary<string, string> headers = null, HttpContent content = null)
        {
            this.Method = method;
            if (!string.IsNullOrEmpty(path))
            {
                this.requestUri = CombineUrl(this.requestUri.AbsoluteUri, path);
            }
            if (headers != null)
            {
                foreach (var header in headers)
                {
                    this.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            if (content != null)
            {
                base.Content = content;
            }
            this.RequestUri = new Uri(await GetRequestString());
            return await IxtarexOnline.CurrentSession.RequestHandler.SendAsync(this, ct);
        }

        /// <summary>
        /// A reply outside 200–299 throws a RequestException with its status and body.
        /// </summary>
        public void ValidateResponse(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                var body = response.Content == null ? null : response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                throw new RequestException(response.StatusCode, response.ReasonPhrase, body);
            }
        }

        /// <summary>
        /// A query parameter; a null value is sent empty ("score=").
        /// </summary>
        public void AddQueryParameterString(string key, string value)
        {
            this.queryParameters.Add(new KeyValuePair<string, string>(key, value));
        }

        /// <summary>
        /// One query parameter a value of the list ("t=a&amp;t=b"); a null list adds none.
        /// </summary>
        public void AddQueryParameterListString(string key, IEnumerable<string> values)
        {
            if (values == null)
            {
                return;
            }
            foreach (var value in values)
            {
                AddQueryParameterString(key, value);
            }
        }

        public void setQueryParam(string key, object value)
        {
            AddQueryParameterString(key, new RequestValue(value).StringValue);
        }

        public void AddQuery(string key, string value)
        {
            AddQueryParameterString(key, value);
        }

        /// <summary>
        /// A form field; requests with a body send the fields form-urlencoded, others in the query.
        /// </summary>
        public void AddField(string key, object value)
        {
            this.parameters[key] = new RequestValue(value);
            if (HasBody)
            {
                base.Content = this.parameters.Content;
            }
        }

        /// <summary>
        /// The body as an object, sent serialized as JSON.
        /// </summary>
        public object content
        {
            get { return this.jsonContent; }
            set
            {
                // Setting null only drops a JSON body set here; a body set otherwise stays.
                if (value != null)
                {
                    base.Content = new StringContent(JsonConvert.SerializeObject(value), Encoding.UTF8, "application/json");
                }
                else if (this.jsonContent != null)
                {
                    base.Content = null;
                }
                this.jsonContent = value;
            }
        }

        public void AddJson(object value)
        {
            this.content = value;
        }
    }
}
