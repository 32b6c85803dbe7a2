using Newtonsoft.Json.Linq;
using System.Threading;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Base for services; Session can only be assigned inside this assembly.
    /// </summary>
    public abstract class Service
    {
        public Session Session { get; internal set; }
        protected Federation Federation { get; }
        protected CancellationToken CancellationToken { get; }
    }
}
