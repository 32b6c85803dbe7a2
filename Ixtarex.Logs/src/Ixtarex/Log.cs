using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using Ixtarex.Logs;

namespace Ixtarex {

	/// <summary>
	/// This is the main class used for logging. You can configure settings with Log.Settings
	/// </summary>
	public static class Log {

		/// <summary>
		/// A DefaultStackTraceProvider from the static constructor on, replaced through the
		/// StackTraceProvider setter. Both public AddEntry overloads read its StackTrace for every entry.
		/// </summary>
		private static Ixtarex.Logs.IStackTraceProvider stackTraceProvider;
		/// <summary>
		/// When true, AddEntry clears File, Member and Line on each entry just before handing it to
		/// the loggers.
		/// </summary>
		private static bool disableLogFileMemberLine;
		/// <summary>
		/// Whitelist of levels: an entry reaches the loggers only if its level is in this list. The
		/// setters below either replace the list or add and remove single levels.
		/// </summary>
		private static List<LogLevel> enabledLogLevel;
		/// <summary>
		/// Blacklist per category, checked before the level whitelist. A null value means nothing
		/// is disabled for that category. A category with no key at all cannot be disabled through
		/// DisableLogLevelForCategory.
		/// </summary>
		private static Dictionary<LogCategory, List<LogLevel>> disabledLogLevelPerCategory;

		/// <summary>
		/// This pushes a tag to the top of the tag stack. All log messages logged after pushing this tag will have
		/// the tag in the log message's data.Tags field. The collection of tags in this field is delimited with a
		/// forward slash. Because the tag stack is thread local, pushing and popping tags from the current thread
		/// does not affect log messages being logged in another thread.
		/// </summary>
		/// <param name="name">Name.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void PushTag(string name) {
			// Touches only the calling thread's stack. The joined tag string is rebuilt on every
			// push.
			tagStack.Value.Push(name);
		}

		/// <summary>
		/// This pops a tag from the top of the tag stack. The tag that was at the top of the tag stack will no longer
		/// be in log messages logged from this thread. Because the tag stack is thread local, popping a tag only 
		/// affects log messages in the current thread.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void PopTag() {
			// Popping an empty stack does nothing rather than throwing.
			tagStack.Value.Pop();
		}

		/// <summary>
		/// This property gets the collection of tags from the tag stack, and delimits it with a forward slash.
		/// Because the tag stack is thread local, getting this property will get the tags stack for the current
		/// thread.
		/// </summary>
		public static string Tags {
			// Null, not an empty string, when the current thread has no tags or its tags join to
			// an empty string.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return tagStack.Value.Tags; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static Log() {
			// The factory runs once per thread on first access, so every thread starts with its
			// own empty stack.
			tagStack = new ThreadLocal<TagStack>(() => new TagStack());
			stackTraceProvider = new DefaultStackTraceProvider();

			// Server is left out of the default set. Server entries are dropped until
			// EnableLogCategory(LogLevel.Server), EnableAllLogCategoryFilter or a matching
			// SetLogCategoryFilter adds it.
			enabledLogLevel = new List<LogLevel>();
			enabledLogLevel.Add(LogLevel.Fatal);
			enabledLogLevel.Add(LogLevel.Error);
			enabledLogLevel.Add(LogLevel.Warning);
			enabledLogLevel.Add(LogLevel.Info);
			enabledLogLevel.Add(LogLevel.Debug);

			// Every category starts as null, meaning nothing is disabled.
			// DisableLogLevelsForCategories matches names against these keys only, so a category
			// without a key here cannot be disabled by name.
			disabledLogLevelPerCategory = new Dictionary<LogCategory, List<LogLevel>>();
			disabledLogLevelPerCategory[LogCategory.Custom]   = null;
			disabledLogLevelPerCategory[LogCategory.UI]       = null;
			disabledLogLevelPerCategory[LogCategory.Gameplay] = null;
			disabledLogLevelPerCategory[LogCategory.Debugging]= null;
			disabledLogLevelPerCategory[LogCategory.Ixtarex] = null;
			disabledLogLevelPerCategory[LogCategory.Tutorial] = null;

			// The Settings setter throws once settings is non-null, so this is the only
			// assignment. LogSettings already holds an EventLogger, so loggers are called in the
			// order: event logger, console, debug trace.
			Settings = new LogSettings();
			settings.AddLogger(new ConsoleLogger());
			settings.AddLogger(new DebugLogger());
		}

		/// <summary>
		/// Replaces the list with all six levels, Server included. This is the only filter setter
		/// without Conditional("ENABLE_LOGGER"), so calls to it stay in builds where that symbol is
		/// not defined.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void EnableAllLogCategoryFilter()
		{
			enabledLogLevel = new List<LogLevel>();
			enabledLogLevel.Add(LogLevel.Fatal);
			enabledLogLevel.Add(LogLevel.Error);
			enabledLogLevel.Add(LogLevel.Warning);
			enabledLogLevel.Add(LogLevel.Info);
			enabledLogLevel.Add(LogLevel.Debug);
			enabledLogLevel.Add(LogLevel.Server);
		}

		/// <summary>
		/// With an empty list every entry is dropped, whatever the per-category settings.
		/// Conditional removes the call, arguments included, at call sites compiled without
		/// ENABLE_LOGGER.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void DisableAllLogCategoryFilter()
		{
			enabledLogLevel = new List<LogLevel>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void EnableLogCategory(LogLevel level)
		{
			// The Contains check keeps each level at most once, which DisableLogCategory depends
			// on.
			if(!enabledLogLevel.Contains<LogLevel>(level)) enabledLogLevel.Add(level);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void DisableLogCategory(LogLevel level)
		{
			// List.Remove drops only the first occurrence, so one call clears a level only while
			// the list holds it once.
			if(enabledLogLevel.Contains(level)) enabledLogLevel.Remove(level);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void SetLogCategoryFilter(String categories)
		{
			// Replaces the whole whitelist, so levels not named become disabled. Tokens match enum
			// names case-insensitively and unknown tokens are ignored. For example,
			// "error|Warning|Bogus" enables only Error and Warning, and an empty string disables
			// everything.
			enabledLogLevel = new List<LogLevel>();

			String[] tokens = categories.Split(new char[] {'|'}, StringSplitOptions.RemoveEmptyEntries);
			foreach(String token in tokens)
			{
				foreach(LogLevel l in Enum.GetValues(typeof(LogLevel)))
				{
					if(token.ToUpper() == l.ToString().ToUpper()) enabledLogLevel.Add(l);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void DisableLogLevelForCategory(LogCategory category, LogLevel level)
		{
			// Categories without a dictionary key are ignored. Levels are appended without a
			// duplicate check; AddEntry only tests Contains, so a repeat has no further effect.
			if(!disabledLogLevelPerCategory.ContainsKey(category)) return;

			if(null == disabledLogLevelPerCategory[category]) disabledLogLevelPerCategory[category] = new List<LogLevel>();
			disabledLogLevelPerCategory[category].Add(level);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void DisableLogLevelsForCategories(String values)
		{
			// Expects "Category:Level" pairs separated by '|', matched case-insensitively. For
			// example, "UI:Debug|Gameplay:Info" disables Debug for UI and Info for Gameplay. It
			// only adds to earlier settings and never re-enables a level. Tokens without a colon
			// are skipped.
			String[] tokens = values.Split(new char[] {'|'}, StringSplitOptions.RemoveEmptyEntries);
			foreach(String token in tokens)
			{
				int index = token.IndexOf(':');
				if(index < 0) continue;
				// Splits at the first colon, so in "UI:Debug:x" the level part is "Debug:x", which
				// matches no level.
				String catToken = token.Substring(0, index);
				String levToken = token.Substring(index+1);

				foreach(LogCategory cat in disabledLogLevelPerCategory.Keys.ToList())
				{
					if(catToken.ToUpper() == cat.ToString().ToUpper()){
						// The list is created even when the level part matches nothing. AddEntry
						// treats an empty list the same as null.
						if(disabledLogLevelPerCategory[cat] == null) disabledLogLevelPerCategory[cat] = new List<LogLevel>();
						foreach(LogLevel l in Enum.GetValues(typeof(LogLevel)))
						{
							if(levToken.ToUpper() == l.ToString().ToUpper()) {
								disabledLogLevelPerCategory[cat].Add(l);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// This gets or sets the StackTraceProvider that will be used to get the stack trace when logging a message
		/// from the application. By using the StackTraceProvider keyword, you can skip frames at the beginning of
		/// the stack trace or you can replace the stack trace provider with your own implementation.
		/// </summary>
		public static IStackTraceProvider StackTraceProvider {
			// Write-only; there is no getter.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { stackTraceProvider = value; }
		}

		/// <summary>
		/// This sets a flag indicating whether the log file's member/function or @file/line number should be disabled
		/// Since all LogEntry fields can be seen in a custom logger (e.g. a logger to a database), it may not be necessary
		///  to also log this information in the log file. In this case, this flag can be set to true.
		/// </summary>
		public static bool DisableLogFileMemberLine {
			// Checked at dispatch time, after the entry is built, so the LogEntry constructor
			// still receives file, member and line.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { disableLogFileMemberLine = value; }
		}

		/// <summary>
		/// True when debug-level entries are logged (the Debug level is enabled), so that a caller
		/// (<paramref name="context"/>) builds its debug message only then.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsDebugEnabled(object context) {
			return enabledLogLevel.Contains(LogLevel.Debug);
		}

		/// <summary>
		/// This is used to throw an AssertException when "test" is false.
		/// </summary>
		/// <param name="test">Test</param>
		/// <param name="text">Text</param>
		/// <param name="file">File</param>
		/// <param name="member">Member</param>
		/// <param name="line">Line</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Assert(bool test,
								  string text = null,
								  [CallerFilePath]    string file   = "",
								  [CallerMemberName]  string member = "",
								  [CallerLineNumber]  int    line   = 0) {
			// Throws before logging, so a failed assertion produces no log entry. A passing one is
			// logged at Debug with text, which may be null. Because of Conditional, the test
			// expression is not even evaluated in builds without ENABLE_LOGGER, so it must carry
			// no side effects the program needs.
			if (!test)
				throw new AssertException(text);
			AddEntry(LogLevel.Debug,
					 text,
					 null,
					 null,
					 null,
					 file,
					 member,
					 line);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Assert<T>(  bool test,
									   string text = "",
								   	   [CallerFilePath]    string file   = "",
									   [CallerMemberName]  string member = "",
									   [CallerLineNumber]  int    line   = 0)
			where T : Exception {
			// Same behaviour as the non-generic Assert, except that text defaults to an empty
			// string rather than null.
			if (!test)
				throw new AssertException(text);
			AddEntry(LogLevel.Debug,
					 text,
					 null,
					 null,
					 null,
					 file,
					 member,
					 line);
		}

		/// <summary>
		/// This is used to log a fatal level log message. Messages logged with this function will have the log level
		/// LogLevel.Fatal.
		/// </summary>
		/// <param name="message">Represents the log message in the data.Message field of log entries.</param>
		/// <param name="exception">
		/// This allows you to log exception information in the data.ExceptionType, data.ExceptionMessage and
		/// data.ExceptionStackTrace members of log entries.
		/// </param>
		/// <param name="file">This sets the data.File member of log entries to the name of the calling source file.</param>
		/// <param name="member">This sets the data.Member member of log entries to the name of the calling method or function.</param>
		/// <param name="line">This sets the data.Line member of log entries to the line number returned by the compiler.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Fatal<T>(string        message,
						         Exception exception = null,
						         [CallerFilePath] string file   = "",
						         [CallerMemberName]string member = "",
						         [CallerLineNumber]int    line   = 0) {

			// The category string is typeof(T).Name, the bare type name without namespace. For
			// example, Fatal<PlayerController>("x") logs category "PlayerController", and a
			// generic type gives names such as "List`1".
			Fatal(message,
					typeof(T).Name,
					null,
					exception,
					file,
					member,
					line);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Fatal<T>(string        message,
						         LogContext context,
						         Exception exception = null,
						         [CallerFilePath] string file   = "",
						         [CallerMemberName]string member = "",
						         [CallerLineNumber]int    line   = 0) {

			Fatal(message,
					context,
					typeof(T).Name,
					null,
					exception,
					file,
					member,
					line);
		}

		/// <summary>
		/// The Fatal overloads carry no Conditional attribute, so unlike every other level they
		/// stay in builds without ENABLE_LOGGER.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Fatal(       string        message,
										string        category  = null,
										object        data      = null,
										Exception     exception = null,
						         		[CallerFilePath]    string file      = "",
						         		[CallerMemberName]  string member    = "",
						         		[CallerLineNumber]  int    line      = 0) {
			AddEntry(LogLevel.Fatal,
					 message,
					 category,
					 data,
					 exception,
					 file,
					 member,
					 line);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Fatal(       string        message,
										LogContext    context,
										string        category  = null,
										object        data      = null,
										Exception     exception = null,
						         		[CallerFilePath]    string file      = "",
						         		[CallerMemberName]  string member    = "",
						         		[CallerLineNumber]  int    line      = 0) {
			AddEntry(LogLevel.Fatal,
					 message,
					 context,
					 category,
					 data,
					 exception,
					 file,
					 member,
					 line);
		}

		/// <summary>
		/// This is used to log an error level log message. Messages logged with this function will have the log level
		/// LogLevel.Error.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="exception">Exception.</param>
		/// <param name="file">File.</param>
		/// <param name="member">Member.</param>
		/// <param name="line">Line.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Error<T>(          string        message,
						         	  Exception exception = null,
						         	  [CallerFilePath] string file   = "",
						         	  [CallerMemberName]string member = "",
						         	  [CallerLineNumber]int    line   = 0) {

			Error(message,
					typeof(T).Name,
					null,
					exception,
					file,
					member,
					line);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Error<T>(          string        message,
										LogContext    context,
						         	  Exception exception = null,
						         	  [CallerFilePath] string file   = "",
						         	  [CallerMemberName]string member = "",
						         	  [CallerLineNumber]int    line   = 0) {

			Error(message,
					context,
					typeof(T).Name,
					null,
					exception,
					file,
					member,
					line);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Error(string message,
						string category = null,
						object data = null,
						Exception exception = null,
						[CallerFilePath] string file = "",
						[CallerMemberName] string member = "",
						[CallerLineNumber] int line = 0)
		{
			AddEntry(LogLevel.Error,
					message,
					category,
					data,
					exception,
					file,
					member,
					line);
		}

		/// <summary>
		/// Logs an exception at the error level, its message as the log message.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Error(Exception exception,
						[CallerFilePath] string file = "",
						[CallerMemberName] string member = "",
						[CallerLineNumber] int line = 0)
		{
			Error(exception.Message, null, null, exception, file, member, line);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Error(string message,
						LogContext context,
						string category = null,
						object data = null,
						Exception exception = null,
						[CallerFilePath] string file = "",
						[CallerMemberName] string member = "",
						[CallerLineNumber] int line = 0)
		{
			AddEntry(LogLevel.Error,
					message,
					context,
					category,
					data,
					exception,
					file,
					member,
					line);
		}

		/// <summary>
		/// This is used to log a warning level log message. Messages logged with this function will have the log level
		/// LogLevel.Warning.
		/// </summary>
		/// <param name="message">Represents the log message in the data.Message field of log entries.</param>
		/// <param name="exception">
		/// This allows you to log exception information in the data.ExceptionType, data.ExceptionMessage and
		/// data.ExceptionStackTrace members of log entries.
		/// </param>
		/// <param name="file">This sets the data.File member of log entries to the name of the calling source file.</param>
		/// <param name="member">This sets the data.Member member of log entries to the name of the calling method or function.</param>
		/// <param name="line">This sets the data.Line member of log entries to the line number returned by the compiler.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Warning<T>(string        message,
						         Exception exception = null,
						         [CallerFilePath] string file = "",
						         [CallerMemberName]string member = "",
						         [CallerLineNumber]int line = 0) {
			Warning(message,
					typeof(T).Name,
					null,
					exception,
					file,
					member,
					line);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Warning<T>(string        message,
										LogContext context,
						         Exception exception = null,
						         [CallerFilePath] string file = "",
						         [CallerMemberName]string member = "",
						         [CallerLineNumber]int line = 0) {
			Warning(message,
					context,
					typeof(T).Name,
					null,
					exception,
					file,
					member,
					line);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Warning(string message,
								   string category = null,
								   object data = null,
								   Exception exception = null,
								   [CallerFilePath] string file = "",
								   [CallerMemberName]string member = "",
								   [CallerLineNumber]int line = 0) {
			AddEntry(LogLevel.Warning,
					 message,
					 category,
					 data,
					 exception,
					 file,
					 member,
					 line);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Warning(string message,
								   LogContext context,
								   string category = null,
								   object data = null,
								   Exception exception = null,
								   [CallerFilePath] string file = "",
								   [CallerMemberName]string member = "",
								   [CallerLineNumber]int line = 0) {
			AddEntry(LogLevel.Warning,
					 message,
					 context,
					 category,
					 data,
					 exception,
					 file,
					 member,
					 line);
		}

		/// <summary>
		/// Logs a warning about a peer that breaks the rules of a call (a cheat or a broken client),
		/// in the "Hacks" category.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Hacks(string message,
								 [CallerFilePath] string file = "",
								 [CallerMemberName]string member = "",
								 [CallerLineNumber]int line = 0) {
			AddEntry(LogLevel.Warning,
					 message,
					 "Hacks",
					 null,
					 null,
					 file,
					 member,
					 line);
		}

		/// <summary>
		/// This is used to log an info level log message. Messages logged with this function will have the log level
		/// LogLevel.Info.
		/// </summary>
		/// <param name="message">Represents the log message in the data.Message field of log entries.</param>
		/// <param name="exception">
		/// This allows you to log exception information in the data.ExceptionType, data.ExceptionMessage and
		/// data.ExceptionStackTrace members of log entries.
		/// </param>
		/// <param name="file">This sets the data.File member of log entries to the name of the calling source file.</param>
		/// <param name="member">This sets the data.Member member of log entries to the name of the calling method or function.</param>
		/// <param name="line">This sets the data.Line member of log entries to the line number returned by the compiler.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Info<T>(string        message,
						         Exception exception = null,
						         [CallerFilePath] string file = "",
						         [CallerMemberName]string member = "",
						         [CallerLineNumber]int line = 0) {
			Info(message,
					typeof(T).Name,
					null,
					exception,
					file,
					member,
					line);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Info<T>(string        message,
										LogContext       context,
						         Exception exception = null,
						         [CallerFilePath] string file = "",
						         [CallerMemberName]string member = "",
						         [CallerLineNumber]int line = 0) {
			Info(message,
					context,
					typeof(T).Name,
					null,
					exception,
					file,
					member,
					line);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Info(string message,
								string category = null,
								object data = null,
								Exception exception = null,
								[CallerFilePath] string file = "",
								[CallerMemberName]string member = "",
								[CallerLineNumber]int line = 0) {
			AddEntry(LogLevel.Info,
					 message,
					 category,
					 data,
					 exception,
					 file,
					 member,
					 line);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Info(string message,
								LogContext context,
								string category = null,
								object data = null,
								Exception exception = null,
								[CallerFilePath] string file = "",
								[CallerMemberName]string member = "",
								[CallerLineNumber]int line = 0) {
			AddEntry(LogLevel.Info,
					 message,
					 context,
					 category,
					 data,
					 exception,
					 file,
					 member,
					 line);
		}

		/// <summary>
		/// Logs an info level message formatted from format and args (string.Format).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Info(string format, params object[] args) {
			AddEntry(LogLevel.Info, string.Format(format, args));
		}

		/// <summary>
		/// This is used to log a debug level log message. Messages logged with this function will have the log level
		/// LogLevel.Debug.
		/// </summary>
		/// <param name="message">Represents the log message in the data.Message field of log entries.</param>
		/// <param name="exception">
		/// This allows you to log exception information in the data.ExceptionType, data.ExceptionMessage and
		/// data.ExceptionStackTrace members of log entries.
		/// </param>
		/// <param name="file">This sets the data.File member of log entries to the name of the calling source file.</param>
		/// <param name="member">This sets the data.Member member of log entries to the name of the calling method or function.</param>
		/// <param name="line">This sets the data.Line member of log entries to the line number returned by the compiler.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Debug<T>(string        message,
						         Exception exception = null,
						         [CallerFilePath]    string file = "",
						         [CallerMemberName]  string member = "",
						         [CallerLineNumber]  int line = 0) {
			Debug(message,
					typeof(T).Name,
					null,
					exception,
					file,
					member,
					line);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Debug<T>(string        message,
									LogContext       context,
						         Exception exception = null,
						         [CallerFilePath]    string file = "",
						         [CallerMemberName]  string member = "",
						         [CallerLineNumber]  int line = 0) {
			Debug(message,
					context,
					typeof(T).Name,
					null,
					exception,
					file,
					member,
					line);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Debug(       string        message,
								        string        category  = null,
										object        data      = null,
						         		Exception exception = null,
						         		[CallerFilePath]    string file      = "",
						         		[CallerMemberName]  string member    = "",
						         		[CallerLineNumber]  int    line      = 0) {
			AddEntry(LogLevel.Debug,
					 message,
					 category,
					 data,
					 exception,
					 file,
					 member,
					 line);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Debug(       string        message,
										LogContext    context,
								        string        category  = null,
										object        data      = null,
						         		Exception exception = null,
						         		[CallerFilePath]    string file      = "",
						         		[CallerMemberName]  string member    = "",
						         		[CallerLineNumber]  int    line      = 0) {
			AddEntry(LogLevel.Debug,
					 message,
					 context,
					 category,
					 data,
					 exception,
					 file,
					 member,
					 line);
		}

		/// <summary>
		/// This is used internally to log a server level log message. Messages logged with this function will have the log level
		/// LogLevel.Server.
		/// </summary>
		/// <param name="message">Represents the log message in the data.Message field of log entries.</param>
		/// <param name="exception">
		/// This allows you to log exception information in the data.ExceptionType, data.ExceptionMessage and
		/// data.ExceptionStackTrace members of log entries.
		/// </param>
		/// <param name="file">This sets the data.File member of log entries to the name of the calling source file.</param>
		/// <param name="member">This sets the data.Member member of log entries to the name of the calling method or function.</param>
		/// <param name="line">This sets the data.Line member of log entries to the line number returned by the compiler.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Server<T>(string        message,
						         Exception exception = null,
						         [CallerFilePath] string file = "",
						         [CallerMemberName]string member = "",
						         [CallerLineNumber]int line = 0) {
			Server(message,
					typeof(T).Name,
					null,
					exception,
					file,
					member,
					line);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Server<T>(string        message,
						         LogContext context,
						         Exception exception = null,
						         [CallerFilePath] string file = "",
						         [CallerMemberName]string member = "",
						         [CallerLineNumber]int line = 0) {
			Server(message,
				   context,
				   typeof(T).Name,
				   null,
				   exception,
				   file,
				   member,
				   line);
		}

		/// <summary>
		/// This is used internally to log a server level log message. Messages logged with this function will have the log level
		/// LogLevel.Server.
		/// </summary>
		/// <param name="message">Represents the log message in the data.Message field of log entries.</param>
		/// <param name="exception">
		/// This allows you to log exception information in the data.ExceptionType, data.ExceptionMessage and
		/// data.ExceptionStackTrace members of log entries.
		/// </param>
		/// <param name="file">This sets the data.File member of log entries to the name of the calling source file.</param>
		/// <param name="member">This sets the data.Member member of log entries to the name of the calling method or function.</param>
		/// <param name="line">This sets the data.Line member of log entries to the line number returned by the compiler.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Server(       string        message,
								        string        category  = null,
										object        data      = null,
						         		Exception exception = null,
						         		[CallerFilePath]    string file      = "",
						         		[CallerMemberName]  string member    = "",
						         		[CallerLineNumber]  int    line      = 0) {
			// Server is outside the default whitelist, so these entries are dropped until that
			// level is enabled.
			AddEntry(LogLevel.Server,
					 message,
					 category,
					 data,
					 exception,
					 file,
					 member,
					 line);
		}

		/// <summary>
		/// This is used internally to log a server level log message. Messages logged with this function will have the log level
		/// LogLevel.Server.
		/// </summary>
		/// <param name="message">Represents the log message in the data.Message field of log entries.</param>
		/// <param name="exception">
		/// This allows you to log exception information in the data.ExceptionType, data.ExceptionMessage and
		/// data.ExceptionStackTrace members of log entries.
		/// </param>
		/// <param name="file">This sets the data.File member of log entries to the name of the calling source file.</param>
		/// <param name="member">This sets the data.Member member of log entries to the name of the calling method or function.</param>
		/// <param name="line">This sets the data.Line member of log entries to the line number returned by the compiler.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Server(string message,
								        LogContext    context,
								        string        category  = null,
										object        data      = null,
						         		Exception exception = null,
						         		[CallerFilePath]    string file      = "",
						         		[CallerMemberName]  string member    = "",
						         		[CallerLineNumber]  int    line      = 0) {
			AddEntry(LogLevel.Server,
					 message,
					 context,
					 category,
					 data,
					 exception,
					 file,
					 member,
					 line);
		}
		/// <summary>
		/// Logs message at the level severity names.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Append(string message,
								  LogSeverity severity,
								  [CallerFilePath]    string file = "",
								  [CallerMemberName]  string member = "",
								  [CallerLineNumber]  int line = 0) {
			AddEntry((LogLevel)severity, message, null, null, null, file, member, line);
		}

		/// <summary>
		/// Logs message as an error when error is true, else as info.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("ENABLE_LOGGER")]
		public static void Append(string message,
								  bool error = false,
								  [CallerFilePath]    string file = "",
								  [CallerMemberName]  string member = "",
								  [CallerLineNumber]  int line = 0) {
			AddEntry(error ? LogLevel.Error : LogLevel.Info, message, null, null, null, file, member, line);
		}

		/// <summary>
		/// True when an entry of the level on the category is logged: the level is not disabled for
		/// the category and is enabled, as AddEntry filters them; so a caller builds its message
		/// only then.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsActive(LogLevel level, LogCategory category) {
			List<LogLevel> disabled;
			if (disabledLogLevelPerCategory.TryGetValue(category, out disabled) && disabled != null && disabled.Contains(level))
				return false;
			return enabledLogLevel.Contains(level);
		}

		/// <summary>
		/// Logs data on a category (LogCategory.Log): the entry carries that category for the
		/// per-category filter, and data's ToString as its message.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddEntry(LogLevel level, LogCategory category, object data, string file, string member, int line) {
			AddEntry(new LogEntry(level, category, null, data, data?.ToString(), null, stackTraceProvider.StackTrace,
								  settings.StackTraceEnabled, Log.Tags, new LogContext(), file, member, line),
					 file, member, line);
		}

		/// <summary>
		/// This is used internally to log a log message. All other log functions eventually call this function to log messages.
		/// </summary>
		/// <param name="level">Log level for message</param>
		/// <param name="message">Represents the log message in the data.Message field of log entries.</param>
		/// <param name="exception">
		/// This allows you to log exception information in the data.ExceptionType, data.ExceptionMessage and
		/// data.ExceptionStackTrace members of log entries.
		/// </param>
		/// <param name="file">This sets the data.File member of log entries to the name of the calling source file.</param>
		/// <param name="member">This sets the data.Member member of log entries to the name of the calling method or function.</param>
		/// <param name="line">This sets the data.Line member of log entries to the line number returned by the compiler.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddEntry(LogLevel level,
									string message,
									string category = null,
									object data = null,
									Exception exception = null,
									[CallerFilePath]    string file = "",
									[CallerMemberName]  string member = "",
									[CallerLineNumber]  int line = 0) {
			// Every entry built here is given LogCategory.Custom, and the string category travels
			// as a separate argument. The stack trace and the current thread's tags are captured
			// here, before any filtering, so dropped entries still pay for GetStackTrace.
			// NoInlining keeps each wrapper as its own frame, so the frame count above the caller
			// does not change with JIT inlining. With no context given, loggers receive an empty
			// LogContext, not null.
			AddEntry(
				new LogEntry(
					level,
					LogCategory.Custom,
					category,
					data,
					message,
					exception,
					stackTraceProvider.StackTrace,
					settings.StackTraceEnabled,
					Log.Tags,
					new LogContext(),
					file,
					member,
					line),
				file,
				member,
				line);
		}

		/// <summary>
		/// This is used internally to log a log message. All other log functions eventually call this function to log messages.
		/// </summary>
		/// <param name="level">Log level for message</param>
		/// <param name="message">Represents the log message in the data.Message field of log entries.</param>
		/// <param name="exception">
		/// This allows you to log exception information in the data.ExceptionType, data.ExceptionMessage and
		/// data.ExceptionStackTrace members of log entries.
		/// </param>
		/// <param name="file">This sets the data.File member of log entries to the name of the calling source file.</param>
		/// <param name="member">This sets the data.Member member of log entries to the name of the calling method or function.</param>
		/// <param name="line">This sets the data.Line member of log entries to the line number returned by the compiler.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddEntry(LogLevel level,
									string message,
									LogContext context,
									string category = null,
									object data = null,
									Exception exception = null,
									[CallerFilePath]    string file = "",
									[CallerMemberName]  string member = "",
									[CallerLineNumber]  int line = 0) {
			AddEntry(
				new LogEntry(
					level,
					LogCategory.Custom,
					category,
					data,
					message,
					exception,
					stackTraceProvider.StackTrace,
					settings.StackTraceEnabled,
					Log.Tags,
					context,
					file,
					member,
					line),
				file,
				member,
				line);
		}

		/// <summary>
		/// This private function is used by all log functions to construct a log entry and then pass it to
		/// all the loggers in the Settings.Loggers collection.
		/// </summary>
		/// <param name="entry">Entry.</param>
		/// <param name="file">This sets the data.File member of log entries to the name of the calling source file.</param>
		/// <param name="member">This sets the data.Member member of log entries to the name of the calling method or function.</param>
		/// <param name="line">This sets the data.Line member of log entries to the line number returned by the compiler.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void AddEntry(LogEntry   entry,
						         [CallerFilePath]  string file = "",
						         [CallerMemberName]string member = "",
						         [CallerLineNumber]int line = 0) {

			// Per-category disables are checked first and win over the global whitelist. A level
			// disabled for a category is dropped even when it is enabled globally. A category
			// without a key here (every preset but the six in the static constructor) is not
			// checked.
			var category = entry.Category as LogCategory?;
			if (category != null)
				if (disabledLogLevelPerCategory.ContainsKey((LogCategory)category))
					if (disabledLogLevelPerCategory[(LogCategory)category] != null)
						if (disabledLogLevelPerCategory[(LogCategory)category].Contains(entry.Level)) return;

			if (enabledLogLevel.Contains(entry.Level)) {

				if (disableLogFileMemberLine) {
					// These fields are cleared on the one entry object that every logger receives,
					// so none of the loggers sees the caller information.
					entry.File = null;
					entry.Member = null;
					entry.Line = 0;
				}

				// Loggers run in list order on the logging thread, and null entries are skipped.
				// An exception from one logger propagates to the caller and skips the rest. A
				// logger that adds or removes loggers inside EntryAdded changes the list being
				// enumerated, and List's enumerator then throws InvalidOperationException.
				foreach (var l in Log.settings.Loggers.Where(l => l != null))
					l.EntryAdded(entry);
			}

		}

		private static ThreadLocal<TagStack> tagStack;
		/// <summary>
		/// Keeps the joined tag string cached, so reading Tags on every log call does not rebuild
		/// it.
		/// </summary>
		private class TagStack {
			private readonly Stack<string> stackOfTags;
			private string tags;

			internal Stack<string> StackOfTags {
				[MethodImpl(MethodImplOptions.NoInlining)]
				get { return stackOfTags; }
			}

			internal string Tags {
				[MethodImpl(MethodImplOptions.NoInlining)]
				get { return tags; }
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Push(string tag) {
				// Stack enumerates from the top down, so the newest tag comes first: Push("A")
				// then Push("B") gives "B/A".
				stackOfTags.Push(tag);

				// Collect all the current tags in the stack into a single delimited string
				tags = String.Join("/", stackOfTags);
				// An empty join is stored as null, so Tags is null rather than "" for a thread
				// with no tags.
				tags = (tags.Length > 0) ? tags : null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Pop() {
				// This guard makes an unmatched PopTag a no-op instead of the
				// InvalidOperationException that Stack.Pop throws when empty.
				if (stackOfTags.Count > 0)
					stackOfTags.Pop();

				// Collect all the current tags in the stack into a single delimited string
				tags = String.Join("/", stackOfTags);
				tags = (tags.Length > 0) ? tags : null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public TagStack() {
				this.stackOfTags = new Stack<string>();
			}
		}

		private static LogSettings settings;

		/// <summary>
		/// Settings which control how logging is performed
		/// </summary>
		public static LogSettings Settings {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Log.settings; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			private set {
				// The setter is private, so only Log can assign it. A second assignment throws and
				// keeps the first LogSettings and its loggers.
				if (Log.settings == null) {
					Log.settings = value;
				} else {
					throw new Exception("Settings can only be configured once, recommended place is at program startup.");
				}
			}
		}
	}

	/// <summary>
	/// An exception that can be thrown by an assertion failure
	/// </summary>
	[Serializable]
	public class AssertException : Exception {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AssertException() { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AssertException(string message) : base(message) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AssertException(string message, Exception inner) : base(message, inner) { }

		/// <summary>
		/// Serialization constructor for the [Serializable] exception, used when an instance is
		/// deserialized.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected AssertException(
			System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
	}

	public static class LogStringExtension 
	{
		public static char[] DirectorySeparators = new char[] { System.IO.Path.DirectorySeparatorChar,
			System.IO.Path.AltDirectorySeparatorChar };
		public static char ExtensionSeparators = '.';

		/// <summary>
		/// Makes a string one syslog header token: null or empty gives the single character empty,
		/// and every white-space character becomes space.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToStringFix(this string value, char space, char empty)
		{
			if (string.IsNullOrEmpty(value))
				return empty.ToString();
			char[] chars = value.ToCharArray();
			for (int i = 0; i < chars.Length; i++)
				if (char.IsWhiteSpace(chars[i]))
					chars[i] = space;
			return new string(chars);
		}
	}

	/// <summary>
	/// Context class for adding extra custom fields for logging
	/// </summary>
	public partial class LogContext : IDictionary<string, object>
	{
		/// <summary>
		/// Wraps a plain Dictionary, so keys compare with ordinal, case-sensitive string equality
		/// and a null key throws.
		/// </summary>
		private Dictionary<string, object> fields;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LogContext()
		{
			fields = new Dictionary<string, object> ();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LogContext( string key, object value) {
			fields = new Dictionary<string, object> ();
			// Uses the indexer, so this path never throws for a repeated key; a null key still
			// throws ArgumentNullException.
			fields [key] = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Add(string key, object value) {
			// Throws ArgumentException when the key already exists; the indexer overwrites
			// instead.
			fields.Add (key, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Add(KeyValuePair<string, object> item) {
			fields.Add (item.Key, item.Value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear() {
			fields.Clear ();
		}

		/// <summary>
		/// The cast is needed because Dictionary implements this CopyTo only explicitly.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) {
			((ICollection<KeyValuePair<string, object>>)fields).CopyTo (array, arrayIndex);
		}

		/// <summary>
		/// Assigning overwrites an existing key instead of throwing as Add does; reading a missing
		/// key throws KeyNotFoundException.
		/// </summary>
		public object this [string key] {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return fields [key]; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { fields [key] = value; }
		}

		/// <summary>
		/// Live view of the underlying dictionary, not a copy.
		/// </summary>
		public ICollection<string> Keys {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return fields.Keys; }
		}

		public ICollection<object> Values {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return fields.Values; }
		}

		public int Count {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return fields.Count; }
		}

		/// <summary>
		/// Always false for a Dictionary.
		/// </summary>
		public bool IsReadOnly {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return ((ICollection<KeyValuePair<string, object>>)fields).IsReadOnly; }
		}
	}
}
