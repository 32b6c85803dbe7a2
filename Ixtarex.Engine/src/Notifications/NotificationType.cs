namespace Ixtarex.Engine.Notifications
{
	/// <summary>
	/// Where a notification came from: scheduled on the device, or pushed by a server.
	/// </summary>
	public enum NotificationType
	{
		Local,
		Remote,
	}
}
