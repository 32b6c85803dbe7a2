using System.Collections.Generic;
using System.Text.RegularExpressions;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The game's named text variables, set by the template of the object that carries it: a
	/// string's "%name%" parts are replaced by their values.
	/// </summary>
	[Component("Meta/Variable String Parser", false)]
	public class VariableStringParser : RunningInstanceComponent<VariableStringParser>
	{
		public Dictionary<string, string> Variables { get; set; } = new Dictionary<string, string>();

		/// <summary>
		/// The text with each "%name%" of a known variable replaced by its value; the others stay
		/// as written.
		/// </summary>
		public static string ParseString(string text)
		{
			var variables = Instance?.Variables;
			if (text == null || variables == null)
				return text;
			return Regex.Replace(text, "%([^%]+)%", match => variables.TryGetValue(match.Groups[1].Value, out string value) ? value : match.Value);
		}
	}
}
