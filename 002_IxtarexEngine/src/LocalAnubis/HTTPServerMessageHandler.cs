using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine.LocalAnubis
{
    public abstract class HTTPServerMessageHandler
    {
        /// <summary>
        /// Handles one request. Being protected internal, it is callable from within this assembly.
        /// </summary>
        protected internal abstract Task HandleMessage(HttpListenerContext context, CancellationToken cancellationToken);
    }
}
