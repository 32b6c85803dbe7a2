/*
 * Fans each log entry out to caller-registered handlers: EntryAdded first invokes the Any
 * handlers, then the handlers for the entry's own level. Each public event's add and remove
 * combine a handler into, or out of, one private delegate field per level. Entries of a level with
 * no case, such as Server, reach only the Any handlers.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Logs {

	/// <summary>
	/// A fancy logger that logs to event handlers. You can register an event handler for a specific LogLevel, or register an event handler for
	/// the Any event to receive all log entries.
	/// </summary>
	public class EventLogger : ILogger {
		/// <summary>
		/// One multicast delegate per level, null until a handler is added and null again once the
		/// last one is removed.
		/// </summary>
		private Action<LogEntry> fatal;
		private Action<LogEntry> error;
		private Action<LogEntry> warning;
		private Action<LogEntry> info;
		private Action<LogEntry> debug;
		private Action<LogEntry> any;

		public event Action<LogEntry> Fatal {
			[MethodImpl(MethodImplOptions.NoInlining)]
			add { fatal += value; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove { fatal -= value; }
		}

		public event Action<LogEntry> Error {
			[MethodImpl(MethodImplOptions.NoInlining)]
			add { error += value; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove { error -= value; }
		}

		public event Action<LogEntry> Warning {
			[MethodImpl(MethodImplOptions.NoInlining)]
			add { warning += value; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove { warning -= value; }
		}

		public event Action<LogEntry> Info {
			[MethodImpl(MethodImplOptions.NoInlining)]
			add { info += value; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove { info -= value; }
		}

		public event Action<LogEntry> Debug {
			[MethodImpl(MethodImplOptions.NoInlining)]
			add { debug += value; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove { debug -= value; }
		}

		public event Action<LogEntry> Any {
			[MethodImpl(MethodImplOptions.NoInlining)]
			add { any += value; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove { any -= value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EntryAdded(LogEntry entry) {
			// Any runs before the level handlers, so a handler subscribed to both Any and a level
			// sees the entry twice, Any first.
			if (this.any != null)
				this.any(entry);

			switch (entry.Level) {
				case LogLevel.Fatal:
					// Levels with no subscribers are skipped, since invoking a null delegate would
					// throw.
					if (this.fatal != null)
						this.fatal(entry);
					break;

				case LogLevel.Error:
					if (this.error != null)
						this.error(entry);
					break;

				case LogLevel.Warning:
					if (this.warning != null)
						this.warning(entry);
					break;

				case LogLevel.Info:
					if (this.info != null)
						this.info(entry);
					break;

				case LogLevel.Debug:
					if (this.debug != null)
						this.debug(entry);
					break;
			}
		}
	}
}
