using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Utilities
{
	public static class TextUtilities
	{ 
		// Text to be replaced
		private static string[] htmlCodesUpper = new string[]{ 
			"&LT;", 
			"&GT;",
			"&EURO;",
			"&SYMP;",
			"&COPY;",
			"&DEG;",
			"&ASYMP;"
		};
		
		// What the text is being replaced by
		private static string[] htmlCodes = new string[]{ 
			"<", 
			">",
			"€",
			"≈",
			"©",
			"°",
			"≈"
		};

		/// <summary>
		/// An amount as a combat text shows it: a whole number (rounded), without separators.
		/// </summary>
		public static string FormattedForCombatText(this float amount)
		{
			return ((long)System.Math.Round(amount, System.MidpointRounding.AwayFromZero)).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
	
	}
}
