using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Game
{
	/// <summary>
	/// The daily-login calendar's notices to the user interface: a plain relay (the game can't call the
	/// user interface) whose events the calendar screens subscribe to.
	/// </summary>
	public class EventDelegateManager
	{
		static readonly EventDelegateManager instance = new EventDelegateManager();

		/// <summary>
		/// The one relay of the game.
		/// </summary>
		public static EventDelegateManager Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Raised with the calendar's id and whether its rewards hold the first group, when a new day
		/// refreshes a daily calendar.
		/// </summary>
		public event Action<string, bool> NewDayRefreshCalendarDaily;

		/// <summary>
		/// Raised with the reward's parameters and its data (day, final day, state...) when a calendar
		/// reward is given.
		/// </summary>
		public event Action<object[], Dictionary<string, object>> CalendarReward;

		/// <summary>
		/// Raised with the calendar's id, whether it was moved forward, and the day index asked for
		/// (null for none), when a debug command changes the calendar.
		/// </summary>
		public event Action<string, bool, int?> CalendarModifyForced;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnNewDayRefreshCalendarDaily(string calendarId, bool firstGroup)
		{
			Action<string, bool> handler = NewDayRefreshCalendarDaily;
			if (handler != null)
				handler(calendarId, firstGroup);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnCalendarReward(object[] param, Dictionary<string, object> customData)
		{
			Action<object[], Dictionary<string, object>> handler = CalendarReward;
			if (handler != null)
				handler(param, customData);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ForceCalendarModify(string calendarId, bool forward, int? index = null)
		{
			Action<string, bool, int?> handler = CalendarModifyForced;
			if (handler != null)
				handler(calendarId, forward, index);
		}
	}
}
