namespace Ixtarex.Engine.Notifications
{
	/// <summary>
	/// Schedules and cancels notifications by their rules.
	/// </summary>
	public interface IScheduler
	{
	}
}
