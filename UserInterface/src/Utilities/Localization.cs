using System;
using System.Globalization;

namespace UserInterface
{
	/// <summary>
	/// Texts of dates the bridges send to the views.
	/// </summary>
	public static class Localization
	{
		/// <summary>
		/// The date as a round-trip text ("2026-12-14T10:45:12.0000000Z") the views read back.
		/// </summary>
		public static string ParseDateTime(DateTime date)
		{
			return date.ToString("o", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The text of that string id as a sentence: its first letter upper case, the others lower.
		/// </summary>
		public static string GetSentenceCaseString(string stringId)
		{
			string text = UserInterface.Managers.LocalizationManager.GetString(stringId);
			if (string.IsNullOrEmpty(text))
				return text;
			return char.ToUpper(text[0], CultureInfo.CurrentCulture) + text.Substring(1).ToLower(CultureInfo.CurrentCulture);
		}
	}
}
