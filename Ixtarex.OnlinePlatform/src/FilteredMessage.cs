/*
 * Holds the result of a text-filter check read from a JSON reply: its language, whether bad words
 * were found, and the message before and after censoring.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
	public class FilteredMessage
	{
		public string Language { get; private set; }
		public bool HasBadWords { get; private set; }
		public string UnfilteredMessage { get; private set; }
		public string CensoredMessage { get; private set; }

		/// <summary>
		/// Every property is filled from the JSON fields alone.
		/// </summary>
		public FilteredMessage(JObject json, string language, string message)
		{
			Parse(json);
		}

		private void Parse(JObject json)
		{
			this.Language = (string)json["language"];
			this.HasBadWords = (bool)json["hasBadWords"];
			this.UnfilteredMessage = (string)json["unfiltered"];
			this.CensoredMessage = (string)json["filtered"];
		}
	}
}
