using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;

namespace Ixtarex.Logs {

	/// <summary>
	/// A basic logger that logs to the trace listeners.
	/// </summary>
	public class DebugLogger : ILogger {
		/// <summary>
		/// The logger joins those that the log's entries go to (Log.Settings).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddLogger(ILogger logger) {
			Log.Settings.AddLogger(logger);
		}

		/// <summary>
		/// The logger leaves those that the log's entries go to.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RemoveLogger(ILogger logger) {
			Log.Settings.RemoveLogger(logger);
		}

		/// <summary>
		/// Adds an error entry to the log, from the caller's file, member and line.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LogError(string message,
						[CallerFilePath] string file = "",
						[CallerMemberName] string member = "",
						[CallerLineNumber] int line = 0) {
			Log.Error(message, null, null, null, file, member, line);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EntryAdded(LogEntry entry) {
			// Trace.WriteLine is marked Conditional("TRACE"), so this whole call, formatting
			// included, is dropped when this assembly is built without TRACE.
			Trace.WriteLine(String.Format("{0} - {1}: {2}",
				entry.Time, entry.Level,
				// This explicit casting is done because if we let the underlying string.Format do the casting
				// then ToString() will be called behind our back. This way it is nice and explicit, because 
				// of this, ToString() is guaranteed to be called in the LogEntry class.
				entry.ToString()));
		}
	}
}
