using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	public class Snapshot
	{
		private JObject _Data;

		[Ixtarex.Templates.TemplateIgnore(false)]
		public string JsonStr
		{
			get;
			private set;
		}

		/// <summary>
		/// Skipped by templates and serialization, while JsonStr above is not skipped by templates.
		/// </summary>
		[Ixtarex.Templates.TemplateIgnore(true)]
		[SerializeIgnore]
		public JObject Data
		{
			get;
			private set;
		}

		public bool Valid
		{
			get;
		}

		[Ixtarex.Templates.TemplateIgnore(true)]
		public string PlayerName
		{
			get { return (string)Data?["PlayerName"]; }
			set
			{
				if (Data == null)
					return;
				Data["PlayerName"] = value;
				JsonStr = Data.ToString(Formatting.None);
			}
		}

		private Snapshot()
		{
		}

		/// <summary>
		/// A snapshot of a player's account from its JSON text; text that is no JSON object makes
		/// an invalid one.
		/// </summary>
		public Snapshot(string jsonData)
		{
			JsonStr = jsonData;
			try
			{
				Data = string.IsNullOrEmpty(jsonData) ? null : JObject.Parse(jsonData);
			}
			catch (JsonReaderException)
			{
				Data = null;
			}
			Valid = Data != null;
		}

		public Snapshot(JObject data)
		{
			Data = data;
			JsonStr = data?.ToString(Formatting.None);
			Valid = data != null;
		}
	}
}
