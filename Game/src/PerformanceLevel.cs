using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// One performance level: the option values of a generation's performance profile (the
    /// dictionary the profile component applies).
    /// </summary>
    public class PerformanceLevel
    {
        public PerformanceLevel(Dictionary<string, object> values)
        {
            Values = values;
        }

        public Dictionary<string, object> Values { get; private set; }
    }

    /// <summary>
    /// Whether the device saves power: set by the platform's notice (false until then).
    /// </summary>
    public static class PowerSaveMode
    {
        /// <summary>
        /// The flag's two values as the settings name them.
        /// </summary>
        public const bool ENABLED = true;
        public const bool DISABLED = false;

        public static bool Enabled { get; set; }

        public static bool getPowerSaveMode()
        {
            return Enabled;
        }
    }
}
