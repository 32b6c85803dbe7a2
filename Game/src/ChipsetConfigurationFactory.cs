using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
    /// <summary>
    /// The chipsets the data knows: the chipset id of each device profile and the GPU benchmark
    /// score of each chipset id (OSDetector reads them; analytics records them).
    /// </summary>
    public class ChipsetConfigurationFactory
    {
        public static ChipsetConfigurationFactory Instance { get; } = new ChipsetConfigurationFactory();

        public Dictionary<string, string> ChipsetIDMap { get; set; } = new Dictionary<string, string>();

        public Dictionary<string, int> CustomChipConfigs { get; set; } = new Dictionary<string, int>();
    }

    /// <summary>
    /// The graphics settings' defaults of each device profile, set from the data.
    /// </summary>
    public class CustomConfigurationFactory
    {
        public static CustomConfigurationFactory Instance { get; } = new CustomConfigurationFactory();

        public Dictionary<string, Dictionary<string, object>> CustomDefaults { get; set; } = new Dictionary<string, Dictionary<string, object>>();

        /// <summary>
        /// Writes the profile's defaults into the settings given as a JSON object; the other
        /// settings stay. A profile with no defaults leaves them as they are.
        /// </summary>
        public void FillCustomDefaults(string profile, ref string json)
        {
            Dictionary<string, object> defaults;
            if (profile == null || !CustomDefaults.TryGetValue(profile, out defaults))
            {
                return;
            }
            var settings = JObject.Parse(json);
            foreach (var setting in defaults)
            {
                settings[setting.Key] = setting.Value == null ? JValue.CreateNull() : JToken.FromObject(setting.Value);
            }
            json = settings.ToString(Formatting.None);
        }
    }
}
