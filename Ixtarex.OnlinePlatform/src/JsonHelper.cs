using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// JSON bodies of the services' requests.
	/// </summary>
	public static class JsonHelper
	{
		private static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

		/// <summary>
		/// The object as JSON, leaving out the members that are null, so the server sees them
		/// absent.
		/// </summary>
		public static JObject SerializeJsonObject(object value)
		{
			return JObject.FromObject(value, serializer);
		}
	}
}
