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

		/// <summary>
		/// The date's time and day ("14:05 21/03/2026").
		/// </summary>
		public static string ToHoursMinuteDayMonthYear(this DateTime date)
		{
			return date.ToString("HH:mm dd/MM/yyyy");
		}
	}
}
