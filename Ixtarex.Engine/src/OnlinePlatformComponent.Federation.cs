using Ixtarex.Aspects;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
    
	partial class OnlinePlatformComponent : System.IDisposable, INativeReference, Ixtarex.Aspects.IFastAccess
	{
		static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Loads the platform config, builds the umbrella federation from it, starts the native
        /// layer with that federation's datacenter (the component's own when the config lists no
        /// federation), then listens for datacenter changes. The token reaches every awaited load.
        /// A failure, or a config with no federation, gives null.
        /// </summary>
        private async System.Threading.Tasks.Task<Federation> InitializeAsync(string clientId, bool retrieveDataCenter, System.Threading.CancellationToken ct) 
        {
            // A federation that could not be set up gives null: the login reports it ("Federation
            // errored") and the program runs on.
            try
            {
            Federation umbrellaFederation = null;
            var conf = await Federation.LoadConfig(clientId, ct);
            EnvironmentSwitcher = conf.EnvironmentSwitcher;
            var datacenterCountry = conf.Country;
            string eveConfig = null;

		    var federationsDict = conf.Fheds;
            // umbrellaFederation is only built when Fheds has at least one entry.
            if (federationsDict != null && federationsDict.Count > 0)
            {
                umbrellaFederation = new Federation(Federations, federationsDict, datacenter);
                if (retrieveDataCenter)
                {
                    await umbrellaFederation.InitializeDataCenter(ct);
                }
                // eveConfig is loaded only when a base URL is configured; otherwise the native
                // layer receives null.
                if (!string.IsNullOrEmpty(conf.FhedBaseUrl))
                {
                    var fhedConf = await umbrellaFederation.LoadUmbrellaFederationConfig(ct);
                    eveConfig = fhedConf.EnvironmentSwitcher;
                }
                this.Federation = umbrellaFederation;
            }

            InitializeNativeThreadSafe(umbrellaFederation?.DataCenter ?? datacenter, datacenterCountry, eveConfig);
            // Subscribed after native init, so changes raised during InitializeDataCenter never
            // reach the handler.
            if (umbrellaFederation != null)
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
