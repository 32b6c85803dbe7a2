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
	}
}
