using System;
using System.Linq;
using System.Threading.Tasks;

namespace Ixtarex.Engine.Notifications
{
	/// <summary>
	/// The entity a scheduler keeps in its world for a notification scheduled: it carries the
	/// notification's ScheduleEntityComponent.
	/// </summary>
	public class ProcessEntity : GameObject
	{
		public ProcessEntity() : base("ProcessEntity", new ScheduleEntityComponent())
		{
		}
	}

	/// <summary>
	/// A notification whose delay the scheduler simulates: the notification's id, its scheduler, and
	/// whether its schedule took. It stays disabled until that answer is on it.
	/// </summary>
	public class ScheduleEntityComponent : Component
	{
		public IScheduler Scheduler { get; set; }

		public string NotificationId { get; set; }

		public bool Success { get; set; }
	}

	/// <summary>
	/// The notification, as it was asked for, of an entity of a scheduler with no notification system.
	/// </summary>
	public class RawNotificationEntityComponent : Component
	{
		public NotificationArgs NotificationArgs { get; set; }
	}

	/// <summary>
	/// Asks a scheduler's world to schedule the notifications it simulates: the answer is whether one
	/// waits for it (a ScheduleEntityComponent not yet enabled).
	/// </summary>
	public class ScheduleWorldMessage : WorldMessage
	{
		public async Task<bool> ScheduleAsync()
		{
			return (await EnumerateAsync()).Any(entity => entity.Components.FirstOfType<ScheduleEntityComponent>()?.Enabled == false);
		}
	}
}
