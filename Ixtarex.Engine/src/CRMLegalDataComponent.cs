using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Component for storing CRM legal settings received from server
    /// </summary>
    [Component("Online Platform/Business/CRM", false)]
    [KeepInHeadlessMode(true)]
    public class CRMLegalDataComponent : Component
    {
        /// <summary>
        /// Type of protection
        /// </summary>
        public struct LegalGroup
        {
            /// <summary>
            /// Group name
            /// </summary>
            public string Name;
            /// <summary>
            /// Group type
            /// </summary>
            public LegalProfile Type;
            /// <summary>
            /// The minimum age for the given group
            /// </summary>
            public int Age;
            /// <summary>
            /// A list of regions for which this group applies
            /// </summary>
            public List<string> Regions;

            /// <summary>
            /// Constructor based on Json data
            /// </summary>
            public LegalGroup(JObject legalGroupData)
            {
                // A missing or non-numeric "type" or "age" value makes its cast throw, so the
                // whole group fails to build.
                Name = (string)legalGroupData["name"];
                // The numeric "type" value maps onto LegalProfile by its integer value. No range
                // check is made, so an unknown number gives an undefined enum value.
                Type = (LegalProfile)(int)legalGroupData["type"];
                Age = (int)legalGroupData["age"];
                // Only entries whose text is exactly "*" are kept, and what is stored is each
                // entry's JSON path, not its value.
                Regions = legalGroupData["regions"].Where(prop => prop.ToString() == "*").Select(prop => prop.Path).ToList();
            }
        }

        /// <summary>
        /// Stays null until a config arrives with a changed checksum while a Network is present.
        /// </summary>
        private List<LegalGroup> legalGroups;
        /// <summary>
        /// Gets or sets legal groups
        /// </summary>
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.StreamCompare)]
        public List<LegalGroup> LegalGroups
        {
            get
            {
                return legalGroups;
            }
            set
            {
                legalGroups = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the legal data is received or not
        /// </summary>
        public bool IsDataReceived { get; private set; }

        /// <summary>
        /// The CRM server settings beside this component, whose config carries the territory rules.
        /// </summary>
        CRMServerSettingsComponent CrmServerSettings
        {
            get { return GameObject.AllComponents.OfType<CRMServerSettingsComponent>().FirstOrDefault(); }
        }

        /// <summary>
        /// Unity's Start() message. Here we get the initial Territory Rules data and bind 
        /// ourselves to Tracer events
        /// </summary>
        public override void OnStart()
        {
            // extract initial data if any
            JObject config = CrmServerSettings.GetConfigData();
            // Applies an already loaded config at once, so IsDataReceived can be true before any
            // event fires.
            if (config != null)
                OnServerConfigReceived(null, config);

            // track for future data
            CrmServerSettings.ServerConfigReceived += OnServerConfigReceived;
        }

        // methods
        /// <summary>
        /// Parse the received data and extracts all TerritoryRules from it
        /// </summary>
        /// <param name="config">Json object received from server</param>
        protected void OnServerConfigReceived(object sender, JObject config)
        {
            // Both lookups need a "game_parameters" section; indexing a missing section throws.
            string territoryRegionChecksum = (string)config["game_parameters"]["territory_region_checksum"];
            // The stored checksum is kept per user and per bundle identifier.
            string key = "TERRITORY_REGION_CHECKSUM." + GameApplication.Instance.Defs.BundleId;
            // The rule list is downloaded only when the server checksum differs from the stored
            // one.
            if ((string)World.LocalStorage.Get(key) != territoryRegionChecksum)
            {
                using (var http = new HttpClient())
                    legalGroups = JArray.Parse(http.GetStringAsync(config["game_parameters"]["territory_region_url"].Value<string>()).Result).ToObject<List<LegalGroup>>();
                World.LocalStorage.Set(key, territoryRegionChecksum);
            }
            // Set even when no download happened, so this means a config was processed, not that
            // LegalGroups is filled.
            IsDataReceived = true;
        }
    }
}
