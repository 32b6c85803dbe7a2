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
	}
}
