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
	}
}
