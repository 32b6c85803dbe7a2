using Newtonsoft.Json;
using Ixtarex.Util;
using System;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using Ixtarex.Collections;
using System.Collections.Generic;
using System.Net.Http;
using Ixtarex.Logs;

namespace Ixtarex.OnlinePlatform
{
	using static StringSplitOptions;

	/// <summary>
	/// Class used to deserialize eve_config response from online server.
	/// </summary>
	public partial class Configuration
	{
		readonly JObject config;
		Dictionary<string, string> services;
		ConfigStatus status;

		/// <summary>
		/// Constructor, prepare to deserialize json.
		/// </summary>
		/// <param name="eveConfig">eve_config in json format.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Configuration(string eveConfig)
		{
			// Throws if eveConfig is not JSON with an object at the root.
			config = JObject.Parse(eveConfig);
			Status = ReadStatus(config);
			latest = this;
		}

		public JObject Config
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return config;
			}
		}

		/// <summary>
		/// The environment switcher's configuration (the eve_config) as it came.
		/// </summary>
		public string EnvironmentSwitcher
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return config.ToString(Newtonsoft.Json.Formatting.None);
			}
		}

		public Dictionary<string, string> Services
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				// Built once on first read and then cached. A "services" object is required. When
				// crm_required or crm_optional is present, it is wrapped in prefix_crm and
				// postfix_crm, which must then exist too. With prefix "p", value "x" and postfix
				// "s", the stored value becomes "pxs".
				if (services == null)
				{
					var servicesJson = (JObject)Config["services"];
					services = servicesJson.ToObject<Dictionary<string,string>>();
					var prefixCrm = "prefix_crm";
					var postfixCrm = "postfix_crm";
					var keyRequired = "crm_required";
					if (services.ContainsKey(keyRequired))//append prefix_crm to url if it's required
					{
						services[keyRequired] = string.Format("{0}{1}{2}", services[prefixCrm], services[keyRequired], services[postfixCrm]);
					}
					var keyOptional = "crm_optional";
                    if (services.ContainsKey(keyOptional))//append prefix_crm to url if it's optional
                    {
                        services[keyOptional] = string.Format("{0}{1}{2}", services[prefixCrm], services[keyOptional], services[postfixCrm]);
                    }
                }
				return services;
			}
			[MethodImpl(MethodImplOptions.NoInlining)] private set
			{
				services = value;
			}
		}

		public ConfigStatus Status
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return status;
			}
			[MethodImpl(MethodImplOptions.NoInlining)] private set
			{
				status = value;
			}
		}
		public enum ConfigStatus
		{
			None,
			Maintenance,
			MaintenanceBlock,
			MaintenanceNotice,
			Optional,
			OptionalWithWifi,
			Required,
			UpgradeRequired,
			UpgradeRequiredWithWifi,
			InstanceClosed,
			/// <summary>
			/// A configuration fetched with no status to tell: the same value as None.
			/// </summary>
			Success = None,
		}
	}
}
