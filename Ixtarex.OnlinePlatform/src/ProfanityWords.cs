/*
 * Holds one language's blocked words ("list") and allowed words ("unlist") in sorted sets, filled
 * from a JSON object.
 */
using Ixtarex.Collections;
using Ixtarex.Logs;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	public class ProfanityWords
	{
		public string Language { get; private set; }
		public SortedSet<string> BlackWords { get; private set; }
		public SortedSet<string> WhiteWords { get; private set; }

		public ProfanityWords(JProperty lang)
		{
			this.Language = lang.Name;
			this.BlackWords = new SortedSet<string>();
			this.WhiteWords = new SortedSet<string>();
			Parse(lang.Value as JObject);
		}

		/// <summary>
		/// Adds the universal entry's words to this language's existing sets rather than replacing
		/// them; a word already present is kept once.
		/// </summary>
		public void ApplyUniversalLanguage(JProperty lang)
		{
			Parse(lang.Value as JObject);
		}

		private void Parse(JObject lang)
		{
			// The "list" array fills BlackWords and the "unlist" array fills WhiteWords.
			ParseArray(this.BlackWords , lang.Property("list").Value as JArray);
			ParseArray(this.WhiteWords, lang.Property("unlist").Value as JArray);
		}

		private void ParseArray(SortedSet<string> list, JArray words)
		{
			foreach (var word in words)
			{
				list.Add((string)word);
			}
		}
	}
}
