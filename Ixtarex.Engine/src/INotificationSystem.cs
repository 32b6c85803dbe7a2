using System;
using Ixtarex.Engine.Notifications;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The device's notification system as the engine sees it: local notifications scheduled and
	/// cancelled, and the badge.
	/// </summary>
	public interface INotificationSystem
	{
		void ScheduleLocalNotification(NotificationArgs ns, bool cancelPrevious = true);

		void CancelLocalNotification(string type);

		int BadgeNumber { set; }

		/// <summary>
		/// The time span (milliseconds from now) at which the system schedules a notification
		/// given that delay (milliseconds).
		/// </summary>
		long ToRelativeTimespan(long delay);

		/// <summary>
		/// The properties of the device's notification framework.
		/// </summary>
		FrameworkProps GetFrameworkProps();

		/// <summary>
		/// The system's present time, in milliseconds since 1970 (UTC).
		/// </summary>
		long GetSnapshotTime();

		/// <summary>
		/// The source a scheduler's own world of notifications is made for (World(INotificationSystem)).
		/// </summary>
		INotificationSystem ProcessSource { get; }
	}

	/// <summary>
	/// The properties of a device's notification framework.
	/// </summary>
	public struct FrameworkProps
	{
		/// <summary>
		/// How long (milliseconds) after its date a notification is still handed to the
		/// framework; long.MaxValue when the framework takes none.
		/// </summary>
		public long timeout;
	}

	public static class NotificationTime
	{
		/// <summary>
		/// The date as the time since 1970 (UTC), as notification systems count it.
		/// </summary>
		public static TimeSpan ToUTCTimeSpan(this DateTime date)
		{
			return date.ToUniversalTime() - DateTime.UnixEpoch;
		}
	}
}
