using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Logs
{
	/// <summary>
	/// Mutable value type holding one log record. Each logger receives its own copy, so changing a
	/// field in one logger never changes what the others see.
	/// </summary>
	public struct LogEntry
	{
		public LogLevel Level;

		public string Message;

		public string StackTrace;

		public LogCategory Category;

		public DateTime Time;

		public object Data;

		public Exception Exception;

		public string File;

		public string Member;

		public int Line;

		public LogContext LogContext;

		/// <summary>
		/// The compiler fills file, member and line from the call site. An explicit argument
		/// replaces the call-site value. Every field is taken from LogLogger.EntryCreate.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LogEntry(LogLevel level, string message, LogCategory category, bool stackTraceEnabled = false, object data = null, Exception exception = null, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
		{
			this = LogLogger.EntryCreate(level, message, category, stackTraceEnabled, data, exception, file, member, line);
		}

		/// <summary>
		/// Same as above, with a LogContext passed through to EntryCreate.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LogEntry(LogLevel level, string message, LogCategory category, LogContext context, bool stackTraceEnabled = false, object data = null, Exception exception = null, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
		{
			this = LogLogger.EntryCreate(level, message, category, context, stackTraceEnabled, data, exception, file, member, line);
		}
	}
}
