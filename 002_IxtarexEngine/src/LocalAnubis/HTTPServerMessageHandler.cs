using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine.LocalAnubis
{
    public abstract class HTTPServerMessageHandler
    {
        /// <summary>
        /// Handles one request: the text HandleRequest gives back is the answer, an HTTPException
        /// answers with its status and text. Being protected internal, it is callable from within
        /// this assembly.
        /// </summary>
        protected internal virtual async Task HandleMessage(HttpListenerContext context, CancellationToken cancellationToken)
        {
            string response;
            try
            {
                response = await HandleRequest(context, ReadQuery(context.Request), cancellationToken);
            }
            catch (HTTPException e)
            {
                context.Response.StatusCode = e.ResponseCode;
                response = e.Response;
            }
            using (var writer = new StreamWriter(context.Response.OutputStream, new UTF8Encoding(false)))
            {
                await writer.WriteAsync(response ?? string.Empty);
            }
        }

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
                if (key == null)
                    continue;
                foreach (var value in request.QueryString.GetValues(key))
                    query.Add(key, value);
            }
            return query;
        }
    }
}
