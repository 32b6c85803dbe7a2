namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// The online platform's log lines, written to the Log facade on the Online category.
	/// </summary>
	internal static class Logger
	{
		public static void LogDebug(string message)
		{
			Log.Debug(message, "Online");
		}

		public static void LogInfo(string message)
		{
			Log.Info(message, "Online");
		}
	}
}
