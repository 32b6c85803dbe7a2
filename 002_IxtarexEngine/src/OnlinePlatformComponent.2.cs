using Ixtarex.Aspects;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
    
	partial class OnlinePlatformComponent : System.IDisposable, INativeReference, Ixtarex.Aspects.IFastAccess
	{
		static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Builds the federation from the environment switcher, takes the preferred datacenter
        /// when none is set, loads the configuration, starts the native layer with that
        /// datacenter, then listens for datacenter changes. The token reaches every awaited load. A failure gives null.
        /// </summary>
        private async System.Threading.Tasks.Task<Federation> InitializeAsync(string clientId, bool retrieveDataCenter, System.Threading.CancellationToken ct) 
        {
            // A federation that could not be set up gives null: the login reports it ("Federation
            // errored") and the program runs on.
            try
            {
                var umbrellaFederation = new Federation(clientId, EnvironmentSwitcher, datacenter, defaultFedRequestTimeoutMS, defaultProtocol: DefaultProtocol);
                Federations.Add(umbrellaFederation);
                string datacenterCountry = null;
                if (retrieveDataCenter)
                {
                    var datacenters = await umbrellaFederation.LoadDatacentersAsync(ct);
                    datacenter = datacenters.Prefered.Name;
                    datacenterCountry = datacenters.Prefered.Country;
                }
                var conf = await umbrellaFederation.LoadConfigurationAsync(ct);
                // The native layer gets the eve_config as it came.
                string eveConfig = conf.Config.ToString(Newtonsoft.Json.Formatting.None);
                this.Federation = umbrellaFederation;

                InitializeNativeThreadSafe(datacenter, datacenterCountry, eveConfig);
                // Subscribed after native init, so the change made while the datacenters were read
                // never reaches the handler.
                umbrellaFederation.DatacenterChanged += this.Federation_DatacenterChanged;
                return umbrellaFederation;
            }
            catch (System.Exception e)
            {
                Ixtarex.Log.Error("The online platform could not be set up: " + e.Message);
                return null;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) { }
    }

}
