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
		/// The calling thread's tags (Log.Tags) when the entry was built, or null.
		/// </summary>
		public string Tags;

		/// <summary>
		/// The category string the facade was given (typeof(T).Name for the generic forms), or null.
		/// Category above holds the LogCategory that the per-category filter reads.
		/// </summary>
		public string CategoryName;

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

		/// <summary>
		/// The form Log builds: the stack trace is taken by the caller and kept only when
		/// stackTraceEnabled is true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LogEntry(LogLevel level, LogCategory filterCategory, string category, object data, string message, Exception exception, string stackTrace, bool stackTraceEnabled, string tags, LogContext context, string file, string member, int line)
		{
			this = LogLogger.EntryCreate(level, message, filterCategory, context, false, data, exception, file, member, line);
			StackTrace = stackTraceEnabled ? stackTrace : null;
			Tags = tags;
			CategoryName = category;
		}

		/// <summary>
		/// The message text the loggers print after time and level: category and tags lead it when
		/// set, the exception follows it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			string text = Message;
			if (!string.IsNullOrEmpty(Tags))
				text = "[" + Tags + "] " + text;
			if (!string.IsNullOrEmpty(CategoryName))
				text = CategoryName + ": " + text;
			if (Exception != null)
				text += " (" + Exception.GetType().Name + ": " + Exception.Message + ")";
			return text;
		}
	}
}
