using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;

namespace Game
{
	/// <summary>
	/// Login calendar event. Each day can carry several rewards, and EndRewards are kept apart from
	/// the daily lists.
	/// </summary>
	public class TimeLimitedCalendarEvent : GameTimeLimitedEvent
	{
		/// <summary>
		/// One reward: an item id and how many of it are given.
		/// </summary>
		public class CalendarReward
		{
			public string Id;

			public int Quantity;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public CalendarReward()
			{
			}
		}

		/// <summary>
		/// The fields a calendar's event carries, by field id (an event currency's id, its
		/// not-enough-currency pack...).
		/// </summary>
		public class CalendarFields
		{
			public Dictionary<string, string> Fields;
		}

		/// <summary>
		/// This calendar's fields as its event gives them.
		/// </summary>
		public CalendarFields Result { get; set; }

		private string calendarId;

		private string calendarTitle;

		private string calendarSubtitle;

		private string calendarMessage;

		private string calendarLastDayMessage;

		/// <summary>
		/// The outer list is the days, and each inner list holds every reward for that day. For
		/// example, Days[2] with two entries gives two rewards on the third day.
		/// </summary>
		public List<List<TimeLimitedCalendarEvent.CalendarReward>> Days;

		public List<TimeLimitedCalendarEvent.CalendarReward> EndRewards;

		/// <summary>
		/// Runs when the event finishes, to clear this calendar's state from the profile.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void CleanOnFinish(PlayerProfileComponent profile)
		{
		}

		public string CalendarID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return calendarId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				calendarId = value;
			}
		}

		/// <summary>
		/// The kind of calendar (the daily login, an event currency's icon...): the calendars are
		/// picked by it.
		/// </summary>
		public string SemID { get; set; }

		public string CalendarTitle
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string CalendarSubtile
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string CalendarMessage
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string CalendarLastDayMessage
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TimeLimitedCalendarEvent()
		{
		}
	}
}
