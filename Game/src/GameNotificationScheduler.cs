/*
 * Builds the game's notification scheduler on the engine's scheduler for ScheduleConfig, and hands
 * the given notification system to its base.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.Notifications;

namespace Game
{
	public class GameNotificationScheduler : Ixtarex.Engine.Notifications.Scheduler<ScheduleConfig>
	{
		public GameNotificationScheduler(INotificationSystem system) : base(system)
		{
		}
	}
}
