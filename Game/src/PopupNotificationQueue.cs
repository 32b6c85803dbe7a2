using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Actions the game hands to the user interface to run when it next shows its popup notifications:
	/// a plain relay that the user interface subscribes to.
	/// </summary>
	public static class PopupNotificationQueue
	{
		/// <summary>
		/// Raised with each popup notification added.
		/// </summary>
		public static event Action<Action> PopupNotificationAdded;

		/// <summary>
		/// The popup notifications added and not yet taken, oldest first.
		/// </summary>
		public static readonly Queue<Action> Pending = new Queue<Action>();

		/// <summary>
		/// Queues a popup notification.
		/// </summary>
		public static void AddPopupNotification(Action notification)
		{
			Pending.Enqueue(notification);
			Action<Action> handler = PopupNotificationAdded;
			if (handler != null)
				handler(notification);
		}
	}
}
