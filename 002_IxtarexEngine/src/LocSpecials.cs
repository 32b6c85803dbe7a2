using System.Text.RegularExpressions;

namespace Ixtarex.Engine
{
	public class FrenchNonBreakingSpaceGrammaticalRule : IGramticalRule
	{
		/// <summary>
		/// Matches one whitespace character directly followed by a character from the class.
		/// </summary>
		public const string Pattern = @"\s[!?:;%$-+]";

		/// <summary>
		/// Built once per type and shared by all instances. Compiled costs more on first use and
		/// speeds up later matches.
		/// </summary>
		private static Regex Regex = new Regex(Pattern, RegexOptions.Compiled);

		public FrenchNonBreakingSpaceGrammaticalRule() 
		{
		}
	}

	public class ChineseCommaAndExclamationMarkGrammaticalRule : IGramticalRule
	{
		/// <summary>
		/// Full-width forms, not the ASCII ',' and '!'.
		/// </summary>
		public const char Comma = '，';
		public const char ExclamationMark = '！';

		public const string Pattern = @"\s[!?:;%$-+]";

		private static Regex Regex = new Regex(Pattern, RegexOptions.Compiled);

		public ChineseCommaAndExclamationMarkGrammaticalRule() 
		{
		}
	}

	public class ThaiNonBreakingSpaceBeforeMaiyamokRule : IGramticalRule
	{
		/// <summary>
		/// Matches whitespace directly before the Thai repetition mark ๆ.
		/// </summary>
		public const string Pattern = @"\s[ๆ]";

		private static Regex Regex = new Regex(Pattern, RegexOptions.Compiled);

		public ThaiNonBreakingSpaceBeforeMaiyamokRule() 
		{
		}
	}

	public class ThaiForeignWordsGrammaticalRule : IGramticalRule
	{
		public ThaiForeignWordsGrammaticalRule() 
		{
		}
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
