using System;

namespace Game
{
	/// <summary>
	/// Runs the game's notification actions: a plain relay the game calls and the user interface
	/// subscribes to (it shows the notification).
	/// </summary>
	public class GameComponent
	{
		/// <summary>
		/// The one relay.
		/// </summary>
		public static readonly GameComponent Instance = new GameComponent();

		/// <summary>
		/// Raised with each action to run.
		/// </summary>
		public event Action<LocalInboxEventNotification> ActionExecuted;

		/// <summary>
		/// Runs a local inbox notification.
		/// </summary>
		public void ExecuteAction(LocalInboxEventNotification action)
		{
			Action<LocalInboxEventNotification> handler = ActionExecuted;
			if (handler != null)
				handler(action);
		}
	}
}
