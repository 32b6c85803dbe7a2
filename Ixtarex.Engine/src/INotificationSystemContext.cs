namespace Ixtarex.Engine
{
	/// <summary>
	/// What a notification system can do on this device: show a badge, and the formats of its keys
	/// and endpoints.
	/// </summary>
	public interface INotificationSystemContext
	{
		bool IconBadgeAvailable { get; }

		NotificationKeyFormat KeyFormat { get; }

		NotificationEndpointFormat EndpointFormat { get; }

		/// <summary>
		/// What the system does with the notifications the app was launched with.
		/// </summary>
		System.Threading.Tasks.Task OnLaunchedTask(System.Threading.CancellationToken ct);
	}

	/// <summary>
	/// How the device's notification keys are written.
	/// </summary>
	public enum NotificationKeyFormat
	{
		Plain,
	}

	/// <summary>
	/// How the device's push endpoint (its token) is written.
	/// </summary>
	public enum NotificationEndpointFormat
	{
		Token,
	}
}
