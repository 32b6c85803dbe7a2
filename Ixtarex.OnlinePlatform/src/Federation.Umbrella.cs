using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.OnlinePlatform
{
    public partial class Federation
    {
        /// <summary>
        /// Sets up the umbrella federation's datacenter: the datacenters are loaded and, without one
        /// of its own, the preferred one is taken (LoadDatacentersAsync).
        /// </summary>
        public Task InitializeDataCenter(CancellationToken ct)
        {
            return LoadDatacentersAsync(ct);
        }

        /// <summary>
        /// The umbrella federation's configuration, loaded once (LoadConfigurationAsync).
        /// </summary>
        public Task<Configuration> LoadUmbrellaFederationConfig(CancellationToken ct)
        {
            return LoadConfigurationAsync(ct);
        }
    }
}
