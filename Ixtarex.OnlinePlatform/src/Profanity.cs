/*
 * Builds per-language word lists from a JSON object keyed by language name. A "*" entry is not
 * kept as a language; its lists are added to each named language instead.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixtarex.Logs;

using GL = Ixtarex;

namespace Ixtarex.OnlinePlatform
{
	public class Profanity
	{
		SortedDictionary<string, ProfanityWords> languages = new SortedDictionary<string, ProfanityWords>();

		/// <summary>
		/// Whether the service checks words at all.
		/// </summary>
		public bool enabled { get; internal set; }
		public Profanity(JObject json)
		{
			Parse(json);
		}

		private void Parse(JObject json)
		{
			var universalLanguageIsSupported = false;

			foreach (var language in json.Properties())
			{
				if (language.Name == "*")
				{
					universalLanguageIsSupported = true;
					continue;
				}

				this.languages[language.Name] = new ProfanityWords(language);
			}

			// The "*" entry is merged only after every named language exists, so it reaches all of
			// them; if "*" is the only entry, the dictionary stays empty.
			if (universalLanguageIsSupported == true)
			{
				foreach (var language in this.languages.Keys)
				{
					this.languages[language].ApplyUniversalLanguage(json.Property("*"));
				}
			}
		}
	}
}
