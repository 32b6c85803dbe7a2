using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine.Notifications;

namespace Ixtarex.Engine
{
	internal class NativeNotificationSystemContext : INotificationSystemContext
	{
		// Members
		private NativeNotificationSystem System;

		// Constructor
		public NativeNotificationSystemContext(NativeNotificationSystem system)
		{
			System = system;
		}

		// Properties
		public bool IconBadgeAvailable { get; }
		/// <summary>
		/// Get-only with no initializer, so these keep their default value in every instance.
		/// </summary>
		public NotificationKeyFormat KeyFormat { get; }
		public NotificationEndpointFormat EndpointFormat { get; }

		/// <summary>
		/// Each notification the app was launched with goes to the system's NotificationReceived
		/// handlers, in order; the system then forgets them. The token stops it between two.
		/// </summary>
		public Task OnLaunchedTask(CancellationToken ct)
		{
			foreach (var notification in System.LaunchNotifications.ToList())
			{
				ct.ThrowIfCancellationRequested();
				NativeNotificationSystem.SimulateNotificationReceived(notification);
			}
			System.ClearLaunchNotifications();
			return Task.CompletedTask;
		}
	}
}
