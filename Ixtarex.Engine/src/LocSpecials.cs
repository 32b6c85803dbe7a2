using System.Text.RegularExpressions;

namespace Ixtarex.Engine
{
	public class FrenchNonBreakingSpaceGrammaticalRule : IGrammaticalRule
	{
		/// <summary>
		/// Matches one whitespace character directly followed by a character from the class.
		/// </summary>
		public const string Pattern = @"\s[!?:;%$\-+]";

		/// <summary>
		/// Built once per type and shared by all instances. Compiled costs more on first use and
		/// speeds up later matches.
		/// </summary>
		private static Regex Regex = new Regex(Pattern, RegexOptions.Compiled);

		public FrenchNonBreakingSpaceGrammaticalRule() 
		{
		}

		/// <summary>
		/// The space before the punctuation becomes a non-breaking one, so the mark never starts a
		/// line.
		/// </summary>
		public string Apply(string text)
		{
			return Regex.Replace(text, match => LanguageInfo.NBSP + match.Value.Substring(1));
		}
	}

	public class ChineseCommaAndExclamationMarkGrammaticalRule : IGrammaticalRule
	{
		/// <summary>
		/// Full-width forms, not the ASCII ',' and '!'.
		/// </summary>
		public const char Comma = '，';
		public const char ExclamationMark = '！';

		public const string Pattern = @"\s[!?:;%$\-+]";

		private static Regex Regex = new Regex(Pattern, RegexOptions.Compiled);

		public ChineseCommaAndExclamationMarkGrammaticalRule() 
		{
		}

		/// <summary>
		/// Chinese sets no space before punctuation, and writes comma and exclamation mark in their
		/// full-width forms.
		/// </summary>
		public string Apply(string text)
		{
			text = Regex.Replace(text, match => match.Value.Substring(1));
			return text.Replace(',', Comma).Replace('!', ExclamationMark);
		}
	}

	public class ThaiNonBreakingSpaceBeforeMaiyamokRule : IGrammaticalRule
	{
		/// <summary>
		/// Matches whitespace directly before the Thai repetition mark ๆ.
		/// </summary>
		public const string Pattern = @"\s[ๆ]";

		private static Regex Regex = new Regex(Pattern, RegexOptions.Compiled);

		public ThaiNonBreakingSpaceBeforeMaiyamokRule() 
		{
		}

		/// <summary>
		/// The repetition mark stays on the line of the word it repeats.
		/// </summary>
		public string Apply(string text)
		{
			return Regex.Replace(text, match => LanguageInfo.NBSP + match.Value.Substring(1));
		}
	}

	public class ThaiForeignWordsGrammaticalRule : IGrammaticalRule
	{
		public ThaiForeignWordsGrammaticalRule() 
		{
		}

		/// <summary>
		/// Thai writes no space between words, so a line can only break where the text says so: a
		/// zero-width space goes between a Thai letter and a foreign word beside it.
		/// </summary>
		public string Apply(string text)
		{
			return Boundary.Replace(text, "\u200B");
		}

		private static Regex Boundary = new Regex(@"(?<=[\u0E00-\u0E7F])(?=[A-Za-z0-9])|(?<=[A-Za-z0-9])(?=[\u0E00-\u0E7F])", RegexOptions.Compiled);
	}

	public class UnicodeRange
	{
		private int unicodeBegin;
		private int unicodeEnd;
		private string blockName;
		public int UnicodeBegin {
			get { return unicodeBegin; }
			private set {
			}
		}
		public int UnicodeEnd {
			get { return unicodeEnd; }
			private set {
			}
		}
		public string BlockName {
			get { return blockName; }
			private set {
			}
		}
		public UnicodeRange() 
		{
		}

		/// <summary>
		/// blockName is optional, so a range can be built from its two bounds alone.
		/// </summary>
		public UnicodeRange(int begin, int end, string blockName = "") 
		{
		}
	}
}
