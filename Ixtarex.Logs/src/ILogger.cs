/*
 * Contract for a log sink that is handed a built LogEntry through EntryAdded.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Logs
{
	public interface ILogger
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		void EntryAdded(LogEntry entry);
	}
}
