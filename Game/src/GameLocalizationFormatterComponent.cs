/*
 * Extends the engine's localization formatter with named text colours and Turkish letter formats.
 * Setting TextColors rebuilds the name-to-colour map from scratch. OnCreate then adds "default"
 * and "_" entries, both parsed from the Text.DefaultColor setting, and registers nine TR_CHAR
 * formats; each format's function returns its own letter for a character in turkishCharacters and
 * an empty string for any other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	public class GameLocalizationFormatterComponent : LocalizationFormatterComponent
	{
		public List<TextColor> TextColors
		{
			set
			{
				textColors = value;
				// ToDictionary throws on a duplicate name. The whole map is replaced, so setting
				// this after OnCreate also drops the "default" and "_" entries.
				colorCodes = textColors.ToDictionary(textColor => textColor.Name, textColor => (object)textColor.Color);
			}
		}

		public class TextColor
		{
			public string Name { set; internal get; }
			public Color Color { set; internal get; }
		}

		/// <summary>
		/// The formatter's settings by name (Text.DefaultColor: the HTML colour of plain text), set by the template.
		/// </summary>
		public Dictionary<string, string> Settings { get; set; } = new Dictionary<string, string>();

		private List<TextColor> textColors = new List<TextColor>();
		private Dictionary<string, object> colorCodes = new Dictionary<string, object>();
		private static HashSet<char> turkishCharacters = new HashSet<char>("ıiİoöşuüçIOUUÇ");

		protected override void OnCreate()
		{
			base.OnCreate();

			// The indexer throws if Text.DefaultColor is absent, so Settings must be filled before
			// OnCreate runs.
			colorCodes["default"] = colorCodes["_"] = ColorUtils.ParseHTMLColor(Settings["Text.DefaultColor"]);
			AddFormat("TR_CHAR_I", "ı", c => { return turkishCharacters.Contains(c) ? "ı" : ""; });
			AddFormat("TR_CHAR_IUPPER", "I", c => { return turkishCharacters.Contains(c) ? "I" : ""; });
			AddFormat("TR_CHAR_O", "ö", c => { return turkishCharacters.Contains(c) ? "ö" : ""; });
			AddFormat("TR_CHAR_OUPPER", "Ö", c => { return turkishCharacters.Contains(c) ? "Ö" : ""; });
			AddFormat("TR_CHAR_U", "ü", c => { return turkishCharacters.Contains(c) ? "ü" : ""; });
			AddFormat("TR_CHAR_UUPPER", "Ü", c => { return turkishCharacters.Contains(c) ? "Ü" : ""; });
			AddFormat("TR_CHAR_S", "ş", c => { return turkishCharacters.Contains(c) ? "ş" : ""; });
			AddFormat("TR_CHAR_C", "ç", c => { return turkishCharacters.Contains(c) ? "ç" : ""; });
			AddFormat("TR_CHAR_CUPPER", "Ç", c => { return turkishCharacters.Contains(c) ? "Ç" : ""; });
		}
	}
}
