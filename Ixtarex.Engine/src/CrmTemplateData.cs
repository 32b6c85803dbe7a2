using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// What the CRM gives one template (a kind of component it feeds): each feature of its
	/// config is one, named by its key, with its version; each list the feature holds is the
	/// data of one provider.
	/// </summary>
	public class CrmTemplateData
	{
		public string crmName;
		public int version;
		public List<CrmProviderData> providersData = new List<CrmProviderData>();

		/// <summary>
		/// The template data of a CRM config (its "crm"/"feature" section).
		/// </summary>
		public static List<CrmTemplateData> Read(string jsonConfig)
		{
			var list = new List<CrmTemplateData>();
			var features = string.IsNullOrEmpty(jsonConfig) ? null : JObject.Parse(jsonConfig)["crm"]?["feature"] as JObject;
			if (features == null)
				return list;
			foreach (var feature in features.Properties())
			{
				var templateData = new CrmTemplateData { crmName = feature.Name };
				var lists = feature.Value is JArray ? new[] { feature.Value } : feature.Value.Children<JProperty>().Select(p => p.Value).Where(v => v is JArray);
				foreach (JArray items in lists)
					templateData.providersData.Add(new CrmProviderData(items));
				if (feature.Value is JObject obj && obj["version"] != null && obj["version"].Type == JTokenType.Integer)
					templateData.version = (int)obj["version"];
				list.Add(templateData);
			}
			return list;
		}
	}

	/// <summary>
	/// One provider's part of a template's data, as JSON: its entries, each an object with its
	/// "id" (an entry listed by id alone becomes one).
	/// </summary>
	public class CrmProviderData
	{
		public string data;

		public CrmProviderData(JArray items)
		{
			data = new JArray(items.Select(item => item.Type == JTokenType.String ? new JObject { { "id", item } } : item)).ToString(Newtonsoft.Json.Formatting.None);
		}
	}
}
