/*
 * Builds an HttpRequestMessage whose target Uri comes either from the caller or from an
 * OnlineService combined with a path, session, scopes, client id, datacenter and protocol. The
 * public constructors all lead into two private ones. The service-based chain sets Service, then
 * Path, then Protocol, and each setter relies on fields the earlier steps filled when it asks the
 * service's GetPath for a Uri. Once a Uri exists, Service assignments are dropped and a path
 * change throws. The request also holds the responses and exceptions gathered for it, a
 * cancellation source, an optional timeout and linked requests, and Dispose releases them all.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading;
using Ixtarex.Logs;
using Ixtarex.Util;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// An <see cref="HttpRequestMessage"/> specifically for Federation applications.
    /// </summary>
    public partial class FedRequestMessage : HttpRequestMessage
    {
        /// <summary>
        /// Responses collected for this request; Responses exposes this same list read-only, and
        /// Dispose disposes each entry.
        /// </summary>
        private List<HttpResponseMessage> responses = new List<HttpResponseMessage>();

        /// <summary>
        /// Exceptions recorded for this request, exposed read-only through Exceptions.
        /// </summary>
        private List<Exception> exceptions = new List<Exception>();

        /// <summary>
        /// Source behind CancellationToken; Cancel and Dispose both cancel it, and Dispose also
        /// disposes it, after which reading the token throws ObjectDisposedException.
        /// </summary>
        private CancellationTokenSource cts = new CancellationTokenSource();

        private Session session;

        /// <summary>
        /// Service that turns a path into a Uri; it can only be set while no Uri exists.
        /// </summary>
        private OnlineService service;

        /// <summary>
        /// Target Uri; null until it is set directly or built by the Path and Protocol setters, and
        /// ResetURI clears it.
        /// </summary>
        private Uri requestUri;

        /// <summary>
        /// For a caller-supplied Uri, that Uri without its query; for a service request, the path
        /// handed to GetPath.
        /// </summary>
        private string path;

        /// <summary>
        /// Scopes passed to GetPath; the single-scope constructors turn a null scope into an empty
        /// list.
        /// </summary>
        private List<string> scopes;

        /// <summary>
        /// Protocol last passed to GetPath; the public service-based constructors always choose
        /// HTTPS.
        /// </summary>
        private Federation.Protocol protocol;

        /// <summary>
        /// Optional timeout, disposed with the request if one was set.
        /// </summary>
        private AsyncTimeout timeout;

        /// <summary>
        /// Created in every constructor, since all of them chain to the first private one, and
        /// cleared on Dispose.
        /// </summary>
        private readonly RequestParameters parameters;

        private string clientId;

        private string datacenter;

        /// <summary>
        /// Linked requests that are disposed together with this one.
        /// </summary>
        private List<FedRequestMessage> boundedRequests = new List<FedRequestMessage>();

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FedRequestMessage(Uri uri, Session session)
            : this(uri, session, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FedRequestMessage(Uri uri, Session session, string scope)
            : this(uri, session, scope == null ? new List<string>() : new List<string>() { scope }, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FedRequestMessage(Uri uri, string datacenter, string clientId)
            : this(uri, null, null, datacenter, clientId)
        {
        }

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FedRequestMessage(OnlineService service, string path, string datacenter, string clientId)
            : this(service, path, null, null, datacenter, clientId, null, Federation.Protocol.HTTPS)
        {
        }

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FedRequestMessage(OnlineService service, string path, Session session)
            : this(service, path, session, scope: null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FedRequestMessage(OnlineService service, string path, Session session, string scope)
            : this(service, path, session, scope == null ? new List<string>() : new List<string>() { scope })
        {
        }

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FedRequestMessage(OnlineService service, string path, Session session, List<string> scopes)
            : this(service, path, session, scopes, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FedRequestMessage(OnlineService service, string path, Session session, List<string> scopes, string datacenter, string clientId)
            : this(service, path, session, scopes, datacenter, clientId, null, Federation.Protocol.HTTPS)
        {
        }

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FedRequestMessage(OnlineService service, string path, Session session, List<string> scopes, string datacenter, string clientId, HttpMethod method, Federation.Protocol protocol)
            : this(service, null, path, session, scopes, datacenter, clientId, method, protocol)
        {
        }

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="uri">Uri.</param>
        /// <param name="session">Session.</param>
        /// <param name="scopes">Scopes.</param>
        /// <param name="datacenter">Datacenter.</param>
        /// <param name="clientId">Client Identifier.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FedRequestMessage(Uri uri, Session session, List<string> scopes, string datacenter, string clientId)
            : base()
        {
            // Session and Scopes are stored first because the Path and Protocol setters, which run
            // later in the service-based chain, read them when asking the service for a Uri.
            this.Session = session;
            this.Scopes = scopes;

            this.parameters = new RequestParameters();

            // The client id and datacenter are likewise read later by GetPath.
            this.clientId = clientId;
            this.datacenter = datacenter;

            // Set last, and the Uri setter also derives path. A null Uri leaves both null, which
            // lets the service-based chain build the Uri afterwards.
            this.Uri = uri;
        }

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="service">Service.</param>
        /// <param name="uri">Uri.</param>
        /// <param name="path">Path.</param>
        /// <param name="session">Session.</param>
        /// <param name="scopes">Scopes.</param>
        /// <param name="datacenter">Datacenter.</param>
        /// <param name="clientId">Client Identifier.</param>
        /// <param name="method">Method.</param>
        /// <param name="protocol">Protocol.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FedRequestMessage(OnlineService service, Uri uri, string path, Session session, List<string> scopes, string datacenter, string clientId, HttpMethod method, Federation.Protocol protocol)
            : this(uri, session, scopes, datacenter, clientId)
        {
            // Order matters. The Path setter calls service.GetPath, so Service must come first.
            // Protocol then rebuilds the Uri from Path with the chosen protocol, because the Uri
            // built by Path used the protocol field's default value.
            this.Service = service;
            this.Path = path;
            this.Protocol = protocol;
            // A null method means GET.
            this.Method = method ?? HttpMethod.Get;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            
            // Parameters are cleared, then the source is cancelled. If an earlier Dispose call
            // already disposed the source, Cancel throws ObjectDisposedException, and that is
            // ignored here.
            this.parameters.Clear();
            try
            {
                this.cts.Cancel();
            }
            catch (ObjectDisposedException)
            {
                /* no-op */
            }
            this.cts.Dispose();

            // Linked requests and every collected response are disposed with this request, so a
            // response must not be used after its request is disposed.
            this.boundedRequests.ForEach(x => x.Dispose());

            foreach (var response in this.Responses)
            {
                response.Dispose();
            }

            if (this.timeout != null)
            {
                this.timeout.Dispose();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetURI()
        {
            // Clears only the Uri; path, service and the other fields stay. With no Uri, the
            // Service setter accepts a new value again.
            this.requestUri = null;
        }

        public string UnencodedRequestUri
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Empty when no Uri is set; otherwise the absolute Uri with escapes undone, so
                // ".../a%20b" reads ".../a b".
                return this.requestUri == null ? string.Empty : System.Uri.UnescapeDataString(this.requestUri.AbsoluteUri);
            }
        }

        public IReadOnlyList<HttpResponseMessage> Responses
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns the live list rather than a snapshot, so responses added later show
                // through.
                return this.responses;
            }
        }

        public IReadOnlyList<Exception> Exceptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.exceptions;
            }
        }

        public CancellationToken CancellationToken
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.cts.Token;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Cancel()
        {
            try
            {
                // Cancels the token first, then calls Abort. Any exception from either is
                // swallowed, so Cancel never throws, but if cts.Cancel throws, Abort is skipped.
                this.cts.Cancel();
                this.Abort();
            }
            catch (Exception)
            {
                /* no-op */
            }
        }

        public Session Session
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.session;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.session = value;
            }
        }

        public OnlineService Service
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Takes effect only while no Uri exists; later assignments are silently dropped.
                if (this.requestUri == null)
                {
                    this.requestUri = null;
                    this.service = value;
                }
            }
        }

        public Uri Uri
        {
            get { return this.requestUri; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.requestUri = value;
                this.path = value == null ? null : value.GetLeftPart(UriPartial.Path).ValueOrDefault();
            }
        }

        public string Path
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.path;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                // With no Uri yet, stores the path and has the service build the Uri from it, the
                // session, scopes, client id, datacenter and the current protocol field.
                if (this.requestUri == null)
                {
                    this.path = value;
                    this.requestUri = this.service.GetPath(value, this.Session, this.Scopes, this.clientId, this.datacenter, this.protocol);
                }
                else
                {
                    (this.Content as MultipartFormDataContent)?.Dispose();
                    // A path change after a Uri exists disposes a multipart body and detaches the
                    // content before throwing, so the request is left without a body.
                    base.Content = null;

                    throw new Exception($"You are trying to change the path after a Uri has been set. "
                        + $"This behaviour is undefined. Please use the alternate constructor for FedRequestMessage "
                        + $"requiring a Uri attribute.");
                }
            }
        }

        public List<string> Scopes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.scopes;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.scopes = value;
            }
        }

        public Federation.Protocol Protocol
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // When the service has a name, the Uri is rebuilt from the current Path with the
                // new protocol and the protocol is stored; otherwise this throws and nothing
                // changes.
                if (this.service.Name != null)
                {
                    this.requestUri = this.service.GetPath(this.Path, this.Session, this.Scopes, this.clientId, this.datacenter, value);
                    this.protocol = value;
                }
                else
                {
                    throw new Exception($"You are trying to set the protocol after a Uri has been set. "
                        + $"This behaviour is undefined. Please fill the protocol before the uri.");
                }
            }
        }

        public AsyncTimeout Timeout
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Only stored here; Dispose disposes it if set.
                this.timeout = value;
            }
        }

        public RequestParameters Parameters
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.parameters;
            }
        }

        public LogContext LogContext
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Null when the service has no name; otherwise the first entry of the service
                // log's LogContexts, or the default value if there is none.
                return this.service.Name == null ? null : this.service.Log.LogContexts.FirstOrDefault();
            }
        }
    }
}
