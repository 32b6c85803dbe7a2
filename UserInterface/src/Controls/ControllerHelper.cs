using UserInterface.Managers;

namespace UserInterface.Controls
{
	/// <summary>
	/// The loader shown over the screens while a request runs: the root's system throbber.
	/// </summary>
	public static class ControllerHelper
	{
		/// <summary>
		/// Shows the loader; the text (a loading message's key) is not shown by the system throbber.
		/// </summary>
		public static void ShowLoader(string text = null)
		{
			ShowLoader(true);
		}

		/// <summary>
		/// Shows the loader, or hides it.
		/// </summary>
		public static void ShowLoader(bool show)
		{
			if (show)
				RootManager.Instance.GlobalEventDispatcher.DispatchOnThrobberShow();
			else
				RootManager.Instance.GlobalEventDispatcher.DispatchOnThrobberHide();
		}
	}
}
