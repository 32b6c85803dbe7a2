/*
 * Defines what HTTPServer calls for each request, plus a default HandleRequest that throws a 404
 * HTTPException and a helper that copies the query string.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine.LocalAnubis
{
    public abstract class HTTPServerMessageHandler
    {
        /// <summary>
        /// HTTPServer awaits this for every request. An escaping exception is logged, the status
        /// set to 500, and later handlers skipped.
        /// </summary>
        protected internal abstract Task HandleMessage(HttpListenerContext context, CancellationToken cancellationToken);

        /// <summary>
        /// A handler that answers no request answers 404.
        /// </summary>
        protected virtual Task<string> HandleRequest(HttpListenerContext context, Ixtarex.Util.NameValueCollection query, CancellationToken ct)
        {
            throw new HTTPException("Not found: " + context.Request.Url.AbsolutePath, HttpStatusCode.NotFound);
        }

        /// <summary>
        /// The request's query string, every value of each key kept.
        /// </summary>
        protected static Ixtarex.Util.NameValueCollection ReadQuery(HttpListenerRequest request)
        {
            var query = new Ixtarex.Util.NameValueCollection();
            foreach (var key in request.QueryString.AllKeys)
            {
                // A bare query item such as "?flag" is stored under a null key and is skipped
                // here.
                if (key == null)
                    continue;
                // For "?a=1&a=2", GetValues("a") returns both "1" and "2", and each is added.
                foreach (var value in request.QueryString.GetValues(key))
                    query.Add(key, value);
            }
            return query;
        }
    }
}
