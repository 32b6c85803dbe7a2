using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The running program as the game's code asks about it.
	/// </summary>
	public static class Application
	{
		/// <summary>
		/// True when the program runs without display (a match server started with -Headless).
		/// </summary>
		public static bool IsHeadless
		{
			get { return GameApplication.Instance != null && GameApplication.Instance.Args != null && GameApplication.Instance.Args.Headless; }
		}
	}
}
