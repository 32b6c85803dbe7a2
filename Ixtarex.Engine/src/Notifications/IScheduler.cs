using System;

namespace Ixtarex.Engine.Notifications
{
	/// <summary>
	/// Schedules and cancels notifications by their rules.
	/// </summary>
	public interface IScheduler
	{
		void Schedule(string cfgKey, DateTime? eventDate = null, DateTime? displayDate = null, string defaultMsg = null);

		void Cancel(string cfgKey, bool forceOnMainContext = true);
	}
}
