namespace Ixtarex.Engine
{
	/// <summary>
	/// The device's notification system as the engine sees it: local notifications scheduled and
	/// cancelled, remote ones registered for and received, and the badge.
	/// </summary>
	public interface INotificationSystem
	{
	}
}
