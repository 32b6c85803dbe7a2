using System.Globalization;

namespace UserInterface.Utilities
{
	/// <summary>
	/// Numbers as the UI shows them.
	/// </summary>
	public static class StringFormat
	{
		/// <summary>
		/// The number in the current culture's number format, digits grouped.
		/// </summary>
		public static string NumberFormat(double value)
		{
			return value.ToString("N", CultureInfo.CurrentCulture);
		}
	}
}
