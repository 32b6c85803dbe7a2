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
			set { }
		}

		private Snapshot()
		{
		}

		public Snapshot(string jsonData)
		{
		}

		public Snapshot(JObject data)
		{
		}
	}
}
