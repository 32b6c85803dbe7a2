using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Logs {

	/// <summary>
	/// The logger settings class. These settings are configured through Log.Settings.
	/// </summary>
	public class LogSettings {
		private bool stackTraceEnabled;
		private List<ILogger> loggers;
		private EventLogger eventLogger;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal LogSettings() {

			// The event logger is always the first entry, so Events subscribers see each entry
			// before any logger added later.
			this.loggers = new List<ILogger>();

			// Add the event logger automatically so the user does not have to do it.
			this.eventLogger = new EventLogger();
			this.loggers.Add(this.eventLogger);
		}

		/// <summary>
		/// This property is used to enable or disable the StackTrace.
		/// </summary>
		public bool StackTraceEnabled {
			// Only readable inside the library; Log reads it for every entry it builds.
			internal get { return stackTraceEnabled; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			set { stackTraceEnabled = value; }
		}

		/// <summary>
		/// Adds a logger to this settings object.
		/// </summary>
		/// <param name="logger">Logger.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddLogger(ILogger logger) {
			// Contains uses the logger's Equals, so adding the same instance twice is ignored and
			// it never gets an entry twice. A null logger can be added; Log skips nulls when
			// dispatching.
			if (!this.loggers.Contains(logger))
				this.loggers.Add(logger);
		}

		/// <summary>
		/// Removes a logger from this settings object.
		/// </summary>
		/// <param name="logger">Logger.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveLogger(ILogger logger) {
			// Removing the built-in event logger is allowed. Events still returns it, but its
			// handlers then receive nothing.
			if (this.loggers.Contains(logger))
				this.loggers.Remove(logger);
		}

		/// <summary>
		/// This returns the event logger which is always added to every Log.Settings object created. The event logger
		/// lets you register for log events.
		/// </summary>
		public EventLogger Events {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.eventLogger; }
		}

		/// <summary>
		/// This property gets the list of loggers that this Log.Settings object holds. Whenever a new log message is created,
		/// it will be passed via EntryAdded to all loggers in this list.
		/// </summary>
		internal IEnumerable<ILogger> Loggers {
			// Returns the live list, not a copy; Log enumerates it directly on every entry.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.loggers; }
		}
	}
}
