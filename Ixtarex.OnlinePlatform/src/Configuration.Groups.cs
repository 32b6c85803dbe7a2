using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// The sections of the eve_config that the game reads as setting groups.
	/// </summary>
	public enum ConfigurationType
	{
		CLIENT_CONFIG,
		SAFE_CONFIG
	}

	public partial class Configuration
	{
		/// <summary>
		/// The configuration received last; the setting groups are read from it.
		/// </summary>
		static Configuration latest;

		/// <summary>
		/// The group of settings of that section of the configuration received last (its
		/// lower-case name, e.g. "client_config"); empty when none was received or the section is
		/// missing.
		/// </summary>
		public static ConfigurationGroup GetConfigurationGroup(ConfigurationType type)
		{
			return new ConfigurationGroup(latest?.Config[type.ToString().ToLowerInvariant()] as JObject);
		}
	}

	/// <summary>
	/// A group of settings of the configuration: named values and sub-groups; a missing one reads
	/// as empty or as the given default.
	/// </summary>
	public class ConfigurationGroup
	{
		readonly JObject values;

		public ConfigurationGroup(JObject values)
		{
			this.values = values ?? new JObject();
		}

		/// <summary>
		/// The sub-group of that name (empty when missing).
		/// </summary>
		public ConfigurationGroup GetGroup(string name)
		{
			return new ConfigurationGroup(values[name] as JObject);
		}

		/// <summary>
		/// The setting of that name as an integer, or the default when it is missing or no number.
		/// </summary>
		public int GetInt(string name, int defaultValue = 0)
		{
			JToken value = values[name];
			return value != null && (value.Type == JTokenType.Integer || value.Type == JTokenType.Float) ? (int)value : defaultValue;
		}

		/// <summary>
		/// The setting of that name as a number, or the default when it is missing or no number.
		/// </summary>
		public float GetFloat(string name, float defaultValue)
		{
			JToken value = values[name];
			return value != null && (value.Type == JTokenType.Integer || value.Type == JTokenType.Float) ? (float)value : defaultValue;
		}

		/// <summary>
		/// The setting of that name as text (a number or flag as it is written), or the default when it is missing.
		/// </summary>
		public string GetString(string name, string defaultValue)
		{
			JToken value = values[name];
			return value != null && value.Type != JTokenType.Null && value.Type != JTokenType.Object && value.Type != JTokenType.Array ? (string)value : defaultValue;
		}

		/// <summary>
		/// The setting of that name as a flag, or the default when it is missing or no flag.
		/// </summary>
		public bool GetBool(string name, bool defaultValue)
		{
			JToken value = values[name];
			return value != null && value.Type == JTokenType.Boolean ? (bool)value : defaultValue;
		}
	}
}
