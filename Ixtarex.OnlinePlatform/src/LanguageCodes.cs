using System;
using System.Globalization;
using System.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Language codes between ISO 639-2 (three letters, "fra") and ISO 639-1 (two, "fr").
	/// </summary>
	public static class LanguageCodes
	{
		/// <summary>
		/// The two-letter code of a three-letter one; a code no culture knows comes back as given.
		/// </summary>
		public static string FromISO639_2(string code)
		{
			if (string.IsNullOrEmpty(code))
			{
				return code;
			}
			var culture = CultureInfo.GetCultures(CultureTypes.NeutralCultures)
				.FirstOrDefault(c => string.Equals(c.ThreeLetterISOLanguageName, code, StringComparison.OrdinalIgnoreCase));
			return culture == null ? code : culture.TwoLetterISOLanguageName;
		}
	}
}
