/*
 * Holds a parsed JSON body together with the response it came from, taking the response's Date and
 * ETag headers at construction. Every setter is private, so these values are fixed once the
 * constructor has run.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;

namespace Ixtarex.OnlinePlatform
{
    public partial class JsonResponse
    {
        private JToken token;
        private DateTimeOffset date;
        private EntityTagHeaderValue etag;
        private HttpResponseMessage httpResponseMessage;

        public JToken Token
        {
            get { return token; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { token = value; }
        }

        public DateTimeOffset Date
        {
            get { return date; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { date = value; }
        }

        public EntityTagHeaderValue Etag
        {
            get { return etag; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { etag = value; }
        }

        public HttpResponseMessage HttpResponseMessage
        {
            get { return httpResponseMessage; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { httpResponseMessage = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JsonResponse(HttpResponseMessage httpResponseMessage, JToken token)
        {
            Token = token;
            // Reading Value on a missing Date header throws InvalidOperationException, so a
            // response without one cannot be wrapped.
            Date = httpResponseMessage.Headers.Date.Value;
            // Null when the response has no ETag header.
            Etag = httpResponseMessage.Headers.ETag;
            HttpResponseMessage = httpResponseMessage;
        }
    }
}
