using System;

namespace Game
{
	/// <summary>
	/// A question the game asks the player (confirm or cancel), handed to the user interface's task queue:
	/// a plain relay that the user interface subscribes to; it shows the message and runs the chosen action.
	/// </summary>
	public class UITaskConfirm
	{
		/// <summary>
		/// Raised with each confirmation queued.
		/// </summary>
		public static event Action<UITaskConfirm> Enqueued;

		/// <summary>
		/// The question shown.
		/// </summary>
		public string Message { get; private set; }

		/// <summary>
		/// Run when the player cancels; may be null.
		/// </summary>
		public Action OnCancel { get; private set; }

		/// <summary>
		/// Run when the player confirms; may be null.
		/// </summary>
		public Action OnConfirm { get; private set; }

		public UITaskConfirm(string message, Action onCancel, Action onConfirm)
		{
			Message = message;
			OnCancel = onCancel;
			OnConfirm = onConfirm;
		}

		/// <summary>
		/// Hands the confirmation to the user interface's task queue.
		/// </summary>
		public void EnqueueOnUITaskManager()
		{
			Action<UITaskConfirm> handler = Enqueued;
			if (handler != null)
				handler(this);
		}
	}
}
