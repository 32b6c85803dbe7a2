using Ixtarex.Engine.Notifications;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A scheduler's hand-off of a notification to the device's notification system.
	/// </summary>
	public static class NotificationSystemScheduling
	{
		/// <summary>
		/// The system schedules the notification as it schedules a local one (its standard: the
		/// notifications scheduled before are cancelled first).
		/// </summary>
		public static void Schedule(this INotificationSystem system, NotificationArgs args)
		{
			system.ScheduleLocalNotification(args);
		}

		/// <summary>
		/// The system cancels the local notification of the args' key.
		/// </summary>
		public static void Cancel(this INotificationSystem system, NotificationArgs args)
		{
			system.CancelLocalNotification(args.UniqueId);
		}
	}
}
