/*
 * Describes a language by a .NET culture, found from a culture code or from a language's English
 * or native name. The public constructor looks up the culture and climbs to its neutral parent, so
 * codes, names and equality are those of the language, whatever the country. It then takes number
 * formats, the time separator and text direction from the culture it found. It also picks
 * per-language grammatical rules; the French and Thai ones insert NBSP, and the Chinese one swaps
 * in full-width marks.
 */
using Ixtarex.Logs;
using Ixtarex.Templates;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Newtonsoft.Json;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	[DebuggerDisplay("Language={Exonym}")]
	public class LanguageInfo
	{
		public static string NBSP = "\u00A0";
		/// <summary>
		/// Built by the empty constructor, so every field keeps its default: languageCode is null,
		/// ToString returns null and the hash code is 0.
		/// </summary>
		public static LanguageInfo Any = new LanguageInfo();
		public static LanguageInfo Currencies;
		public static LanguageInfo English;
		public static LanguageInfo French;
		public static LanguageInfo German;
		public static LanguageInfo Italian;
		public static LanguageInfo Spanish;
		public static LanguageInfo Japanese;
		public static LanguageInfo Korean;
		public static LanguageInfo ChineseSimplifiedMandarin;
		public static LanguageInfo Portuguese;
		public static LanguageInfo Russian;
		public static LanguageInfo Turkish;
		public static LanguageInfo ArabicModernStandard;
		public static LanguageInfo Thai;
		public static LanguageInfo Indonesian;
		public static LanguageInfo Vietnamese;
		public static LanguageInfo ChineseTraditionalCantonese;
		public static List<LanguageInfo> Languages = new List<LanguageInfo>();
		private string exonym;//Name of the language in English
		private string endonym;//Name of the language according to speakers
		private string languageCode;	//locale-CC, for example: en-US
		private int languageIndex;
		private List<UnicodeRange> unicodeRanges;
		private int groupNumbersAbove;
		private double groupFloatNumbersAbove;
		private NumberFormatInfo numberFormatDouble;
		private NumberFormatInfo numberFormatInteger;
		private string numberFormatTimeSeparator;
		private bool supported;
		private LocDirection direction;
		private LocAlignment alignment;
		private GrammaticalRules rules;
		private GrammaticalRules nameRules;
		private CultureInfo cultureInfo;
		public string Exonym {
			get { return exonym; }
			private set {
			}
		}
		public string Endonym {
			get { return endonym; }
			private set {
			}
		}
		public string LanguageCode {
			get { return languageCode; }
			private set {
			}
		}
		/// <summary>
		/// The language's code (LanguageCode), its three-letter ISO code, its name in English
		/// (Exonym) and in the language itself (Endonym): the names a supported language or a
		/// font's character set may be given under.
		/// </summary>
		public string Code {
			get { return languageCode; }
		}
		public string ISO3Code {
			// Read from the culture that was found, not from its neutral parent: "fr-CA" gives
			// "fra".
			get { return CultureInfo.ThreeLetterISOLanguageName; }
		}
		public string Name {
			get { return exonym; }
		}
		public string LocalizedName {
			get { return endonym; }
		}
		public int LanguageIndex {
			get { return languageIndex; }
			private set {
			}
		}
		/// <summary>
		/// The language by its code, as "en-US".
		/// </summary>
		public override string ToString() {
			return languageCode;
		}
		public List<UnicodeRange> UnicodeRanges {
			get { return unicodeRanges; }
			private set {
			}
		}
		public int GroupNumbersAbove {
			get { return groupNumbersAbove; }
			private set {
			}
		}
		public double GroupFloatNumbersAbove {
			get { return groupFloatNumbersAbove; }
			private set {
			}
		}
		public NumberFormatInfo DoubleNumberFormat {
			get { return numberFormatDouble; }
			private set {
			}
		}
		public NumberFormatInfo IntegerNumberFormat {
			get { return numberFormatInteger; }
			private set {
			}
		}
		public string NumberFormatTimeSeparator {
			get { return numberFormatTimeSeparator; }
			private set {
			}
		}
		public bool Supported {
			get { return supported; }
			private set {
			}
		}
		public LocDirection Direction {
			get { return direction; }
			private set {
			}
		}
		public LocAlignment Alignment {
			get { return alignment; }
			private set {
			}
		}
		public GrammaticalRules Rules {
			get { return rules; }
			private set {
			}
		}
		public GrammaticalRules NameRules {
			get { return nameRules; }
			private set {
			}
		}
		/// <summary>
		/// Set only by the public constructor, from the alignment and direction worked out there.
		/// </summary>
		public LocParams DefaultLocParams { get;}
		public string ExpandedLanguageCode { get; }
		
		private LanguageInfo() 
		{
		}

		private LanguageInfo(string numberFormatGroupingSeparator, string numberFormatDecimalSeparator, string numberFormatTimeSeparator) 
		{
		}

		/// <summary>
		/// Takes a culture code ("fr", "en-US") or a language's English or native name ("French").
		/// The language is the neutral culture above it, so "en" and "en-US" are one language.
		/// </summary>
		public LanguageInfo(string language) : this()
		{
			CultureInfo = FindCulture(language);
			CultureInfo neutral = CultureInfo;
			// Climbs to the first neutral ancestor, stopping below the invariant culture: "en-US"
			// has the neutral parent "en", so the loop runs once.
			while (!neutral.IsNeutralCulture && !neutral.Parent.Equals(CultureInfo.InvariantCulture))
				neutral = neutral.Parent;
			// The invariant culture has an empty Name, so its two-letter code ("iv") is used
			// instead.
			languageCode = neutral.Name.Length > 0 ? neutral.Name : neutral.TwoLetterISOLanguageName;
			exonym = neutral.EnglishName;
			endonym = neutral.NativeName;
			numberFormatDouble = CultureInfo.NumberFormat;
			// The integer format is a clone, so zeroing its decimal digits leaves the double
			// format untouched. Cultures from GetCultureInfo are read-only, and the clone is the
			// writable copy that may be changed.
			numberFormatInteger = (NumberFormatInfo)CultureInfo.NumberFormat.Clone();
			numberFormatInteger.NumberDecimalDigits = 0;
			numberFormatTimeSeparator = CultureInfo.DateTimeFormat.TimeSeparator;
			supported = true;
			// Right-to-left cultures get both right-to-left direction and right alignment; every
			// other culture gets left-to-right and left.
			direction = CultureInfo.TextInfo.IsRightToLeft ? LocDirection.RightToLeft : LocDirection.LeftToRight;
			alignment = CultureInfo.TextInfo.IsRightToLeft ? LocAlignment.Right : LocAlignment.Left;
			rules = new GrammaticalRules();
			// Keyed on the neutral two-letter code, so all Chinese cultures get the Chinese rule.
			// Languages other than French, Chinese and Thai get an empty rule set.
			switch (neutral.TwoLetterISOLanguageName)
			{
				case "fr":
					rules.Add(new FrenchNonBreakingSpaceGrammaticalRule());
					break;
				case "zh":
					rules.Add(new ChineseCommaAndExclamationMarkGrammaticalRule());
					break;
				case "th":
					rules.Add(new ThaiNonBreakingSpaceBeforeMaiyamokRule());
					rules.Add(new ThaiForeignWordsGrammaticalRule());
					break;
			}
			DefaultLocParams = new LocParams(alignment, direction, LocFormattingType.Default);
		}

		private static CultureInfo FindCulture(string language)
		{
			// Names are matched first, ignoring case, against neutral cultures only: "french" or
			// "Français" gives "fr".
			foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.NeutralCultures))
			{
				if (string.Equals(culture.EnglishName, language, System.StringComparison.OrdinalIgnoreCase) ||
					string.Equals(culture.NativeName, language, System.StringComparison.OrdinalIgnoreCase))
					return culture;
			}
			// With predefinedOnly set to true, a name the runtime does not know throws
			// CultureNotFoundException instead of creating a custom culture.
			return CultureInfo.GetCultureInfo(language, true);
		}

		/// <summary>
		/// Holds the culture that was found, which may be specific ("en-US"), while the codes and
		/// names come from its neutral parent.
		/// </summary>
		public CultureInfo CultureInfo { get; }

		/// <summary>
		/// Two infos are one language when their language codes match, whatever the country.
		/// </summary>
		public override bool Equals(object obj)
		{
			// Both "en-US" and "en" get the code "en", so their infos are equal. The comparison
			// ignores case.
			return obj is LanguageInfo other && string.Equals(languageCode, other.languageCode, System.StringComparison.OrdinalIgnoreCase);
		}

		public override int GetHashCode()
		{
			// Lowercasing keeps the hash in step with Equals, which ignores case. A null code, as
			// in Any, hashes to 0.
			return languageCode == null ? 0 : languageCode.ToLowerInvariant().GetHashCode();
		}

		static LanguageInfo() {
		}
	}

}
