namespace Ixtarex.Engine.Notifications
{
	/// <summary>
	/// One local notification to schedule: its key, when and what it shows.
	/// </summary>
	public class NotificationArgs
	{
	}
}
