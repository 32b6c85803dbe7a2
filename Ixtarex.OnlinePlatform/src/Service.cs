/*
 * Base for platform services, exposing the owning Session and, through it, its Federation and
 * cancellation token; these fall back to null and no token when Session is unset.
 */
using Newtonsoft.Json.Linq;
using System.Threading;

namespace Ixtarex.OnlinePlatform
{
    public abstract partial class Service
    {
        public Session Session { get; internal set; }
        protected Federation Federation { get { return Session == null ? null : Session.Federation; } }
        protected CancellationToken CancellationToken { get { return Session == null ? default(CancellationToken) : Session.CancellationToken; } }
    }
}
