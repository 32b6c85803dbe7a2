namespace Ixtarex.Engine {
	using System;
	using Ixtarex.Logs;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// A logger that logges exceptions and additional information to Fabric Crashlytics
	/// </summary>
	public class CrashlyticsLogger: ILogger {
		/// <summary>
		/// Called through ILogger for each log entry.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EntryAdded(LogEntry entry) {
			// Only the entries that carry an exception are reported.
			if (entry.Exception != null)
				LogException(entry.Exception);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LogException(Exception e) {
			Crashlytics.Instance.LogException(e);
		}
	} // class CrashlyticsLogger
} // namespace Ixtarex.Engine
