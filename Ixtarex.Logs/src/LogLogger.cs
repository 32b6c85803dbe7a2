using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Logs
{
	/// <summary>
	/// Builds log entries and the text line that the stream and syslog loggers write for one.
	/// </summary>
	public static class LogLogger
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static LogEntry EntryCreate(LogLevel level, string message, LogCategory category, bool stackTraceEnabled, object data, Exception exception, string file, string member, int line)
		{
			return EntryCreate(level, message, category, new LogContext(), stackTraceEnabled, data, exception, file, member, line);
		}

		/// <summary>
		/// Time is the local time of the call; the stack trace comes from a DefaultStackTraceProvider
		/// only when stackTraceEnabled is true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static LogEntry EntryCreate(LogLevel level, string message, LogCategory category, LogContext context, bool stackTraceEnabled, object data, Exception exception, string file, string member, int line)
		{
			LogEntry entry = default(LogEntry);
			entry.Level = level;
			entry.Message = message;
			entry.Category = category;
			entry.LogContext = context;
			entry.Data = data;
			entry.Exception = exception;
			entry.File = file;
			entry.Member = member;
			entry.Line = line;
			entry.Time = DateTime.Now;
			entry.StackTrace = stackTraceEnabled ? new DefaultStackTraceProvider().StackTrace : null;
			return entry;
		}

		/// <summary>
		/// One line "time - level: text" ending in a line feed, the same form ConsoleLogger prints.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string EntryToString(LogEntry entry)
		{
			return string.Format("{0} - {1}: {2}\n", entry.Time, entry.Level, entry.ToString());
		}
	}
}
