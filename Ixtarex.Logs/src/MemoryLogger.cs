/*
 * Keeps every entry it receives in an in-memory list, with one lock guarding both adding and
 * reading.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Logs
{
	public class MemoryLogger : ILogger
	{
		private List<LogEntry> entries = new List<LogEntry>();

		public IEnumerable<LogEntry> Entries
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				lock (entries)
				{
					// Returns a copy made under the lock, so callers can enumerate while other
					// threads keep adding.
					return new List<LogEntry>(entries);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EntryAdded(LogEntry entry)
		{
			lock (entries)
			{
				entries.Add(entry);
			}
		}
	}
}
