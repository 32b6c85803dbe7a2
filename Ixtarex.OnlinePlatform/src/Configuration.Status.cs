using System;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	public partial class Configuration
	{
		/// <summary>
		/// The config's "status" by name, case and underscores aside ("maintenance_block" is
		/// MaintenanceBlock); absent or unknown gives None.
		/// </summary>
		private static ConfigStatus ReadStatus(JObject config)
		{
			ConfigStatus status;
			var name = config.Value<string>("status");
			if (name != null && Enum.TryParse(name.Replace("_", string.Empty), true, out status))
			{
				return status;
			}
			return ConfigStatus.None;
		}

		/// <summary>
		/// Turns the server's maintenance and upgrade answers into their exceptions, which the
		/// request handler hands to the caller without retrying: 426 Upgrade Required throws
		/// UpgradeRequiredException, 503 with an X-Maintenance header throws
		/// MaintenanceBlockException.
		/// </summary>
		public class StatusInspector : ResponseInspector
		{
			public override InspectionResult Inspect(ResponseInspectorState state, HttpRequestMessage request, HttpResponseMessage response, Exception exception)
			{
				if (response == null)
				{
					return InspectionResult.Ok;
				}
				if (response.StatusCode == HttpStatusCode.UpgradeRequired)
				{
					throw new UpgradeRequiredException(response.ReasonPhrase, request as FedRequestMessage, response);
				}
				if (response.StatusCode == HttpStatusCode.ServiceUnavailable && response.Headers.Contains("X-Maintenance"))
				{
					throw new MaintenanceBlockException(response.ReasonPhrase, request as FedRequestMessage, response);
				}
				return InspectionResult.Ok;
			}
		}
	}
}
