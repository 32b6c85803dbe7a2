using System;

namespace UserInterface
{
	/// <summary>
	/// Date texts the views show.
	/// </summary>
	public static class DateTimeExtensions
	{
		/// <summary>
		/// The abbreviated name of the date's day of the week ("Mon").
		/// </summary>
		public static string ToShortDayString(this DateTime date)
		{
			return date.ToString("ddd");
		}
	}
}
