namespace Ixtarex.Engine
{
    using System;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Threading.Tasks;
    using Ixtarex.Logs;

    public abstract partial class Component
    {
        public partial class ComponentLog
        {
            /// <summary>
            /// An info line of the component's log, its message formatted from format and args.
            /// </summary>
            [Conditional("ENABLE_LOGGER")]
            public void Info(string format, params object[] args) => global::Ixtarex.Log.Info(string.Format(format, args), null, this.dataRef);
            /// <summary>
            /// An error line of the component's log, its message formatted from format and args.
            /// </summary>
            [Conditional("ENABLE_LOGGER")]
            public void Error(string format, params object[] args) => global::Ixtarex.Log.Error(string.Format(format, args), null, this.dataRef);
            /// <summary>
            /// A plain line of the component's log, at the info level: each "{}" of format takes the
            /// next of args, in order.
            /// </summary>
            [Conditional("ENABLE_LOGGER")]
            public void Write(string format, params object[] args)
            {
                var parts = format.Split(new[] { "{}" }, StringSplitOptions.None);
                var text = new StringBuilder(parts[0]);
                for (var i = 1; i < parts.Length; i++)
                    text.Append(i - 1 < args.Length ? args[i - 1] : "{}").Append(parts[i]);
                global::Ixtarex.Log.Info(text.ToString(), null, this.dataRef);
            }
            /// <summary>
            /// An error line of the component's log on a channel (a log category, LogChannel).
            /// </summary>
            [Conditional("ENABLE_LOGGER")]
            public void Error(LogCategory channel, string message, Exception exception = null, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => global::Ixtarex.Log.Error(message, channel.ToString(), this.dataRef, exception, file, member, line);
            /// <summary>
            /// A warning line of the component's log on a category.
            /// </summary>
            [Conditional("ENABLE_LOGGER")]
            public void Warning(LogCategory category, string message, Exception exception = null, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => global::Ixtarex.Log.Warning(message, category.ToString(), this.dataRef, exception, file, member, line);
            /// <summary>
            /// A debug line of the component's log on a category, its message formatted from format and args.
            /// </summary>
            [Conditional("ENABLE_LOGGER")]
            public void Debug(LogCategory category, string format, params object[] args) => global::Ixtarex.Log.Debug(string.Format(format, args), category.ToString(), this.dataRef);
            /// <summary>
            /// An info line of the component's log in the category, for all its loggers; the task is
            /// done once the loggers have it.
            /// </summary>
            public Task All(string category, string message, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
            {
                global::Ixtarex.Log.AddEntry(LogLevel.Info, message, category, this.dataRef, null, file, member, line);
                return Task.CompletedTask;
            }
            /// <summary>
            /// An error line of the component's log about an exception that was caught; the task is
            /// done once the loggers have it.
            /// </summary>
            public Task Exception(string message, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
            {
                global::Ixtarex.Log.AddEntry(LogLevel.Error, message, null, this.dataRef, null, file, member, line);
                return Task.CompletedTask;
            }
            /// <summary>
            /// The component's default log: this log.
            /// </summary>
            public ComponentLog Default
            {
                get { return this; }
            }
            /// <summary>
            /// True when a line of the level on the category is logged (Log.IsActive), so that the
            /// caller builds its line only then.
            /// </summary>
            public bool IsActive(LogLevel level, LogCategory category) => global::Ixtarex.Log.IsActive(level, category);
            /// <summary>
            /// A line of the component's log at the level on the category.
            /// </summary>
            [Conditional("ENABLE_LOGGER")]
            public void WriteLine(LogLevel level, LogCategory category, string message, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => category.Log(level, message, file, member, line);
            /// <summary>
            /// An error line of the component's log about an exception that was caught: its message,
            /// with the exception; the task is done once the loggers have it.
            /// </summary>
            public Task Exception(Exception exception, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
            {
                global::Ixtarex.Log.AddEntry(LogLevel.Error, exception.Message, null, this.dataRef, exception, file, member, line);
                return Task.CompletedTask;
            }
            /// <summary>
            /// The component's general log (this log), by short names: W a warning line, E an error
            /// line, I an info line.
            /// </summary>
            public ComponentLog G
            {
                get { return this; }
            }
            [Conditional("ENABLE_LOGGER")]
            public void W(string message, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => global::Ixtarex.Log.Warning(message, null, this.dataRef, null, file, member, line);
            [Conditional("ENABLE_LOGGER")]
            public void E(string message, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => global::Ixtarex.Log.Error(message, null, this.dataRef, null, file, member, line);
            [Conditional("ENABLE_LOGGER")]
            public void I(string message, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => global::Ixtarex.Log.Info(message, null, this.dataRef, null, file, member, line);
        }
    }
}
