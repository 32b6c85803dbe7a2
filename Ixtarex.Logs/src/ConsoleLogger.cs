using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Logs {

	/// <summary>
	/// A basic logger that logs to the standard output.
	/// </summary>
	public class ConsoleLogger : ILogger {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EntryAdded(LogEntry entry) {
			// Passing the entry as object lets the format call LogEntry.ToString for the message
			// text.
			Console.Out.WriteLine("{0} - {1}: {2}",
				entry.Time, entry.Level,
				entry as object);
		}
	}
}
