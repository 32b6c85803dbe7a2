using System;

namespace Game
{
	/// <summary>
	/// A task of the user interface's task queue that the game answers: the game sets what it runs
	/// (ExecutionFunction) and redirects it back to the user interface, a plain relay that the user
	/// interface subscribes to; it runs the function and shows its response.
	/// </summary>
	public class UITask
	{
		/// <summary>
		/// Raised with each task redirected to the user interface.
		/// </summary>
		public static event Action<UITask> Redirected;

		/// <summary>
		/// What the task runs when the user interface takes it back (its answer, a UserInterfaceRequestResponse); may be null.
		/// </summary>
		public Func<object> ExecutionFunction { get; set; }

		/// <summary>
		/// Hands the task back to the user interface.
		/// </summary>
		public void Redirect()
		{
			Action<UITask> handler = Redirected;
			if (handler != null)
				handler(this);
		}
	}
}
