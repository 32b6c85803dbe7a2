using System;

namespace Game
{
	/// <summary>
	/// Dates as the daily login calendars count them.
	/// </summary>
	public static class DateUtil
	{
		/// <summary>
		/// A day of a calendar: the date, without its time of day.
		/// </summary>
		public class CalendarDay
		{
			public DateTime Date { get; private set; }

			/// <summary>
			/// The calendar day of that date and time.
			/// </summary>
			public static CalendarDay GetCalendarDayFromDateTime(DateTime dateTime)
			{
				return new CalendarDay { Date = dateTime.Date };
			}

			public override bool Equals(object obj)
			{
				return obj is CalendarDay day && day.Date == Date;
			}

			public override int GetHashCode()
			{
				return Date.GetHashCode();
			}

			public static bool operator ==(CalendarDay a, CalendarDay b)
			{
				return Equals(a, b);
			}

			public static bool operator !=(CalendarDay a, CalendarDay b)
			{
				return !Equals(a, b);
			}
		}
	}
}
