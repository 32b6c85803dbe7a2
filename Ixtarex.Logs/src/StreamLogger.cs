/*
 * Writes each entry's text, as LogLogger.EntryToString formats it, to a StreamWriter; the stream
 * constructors wrap the stream in a writer using the given encoding or UTF-8 with a byte-order
 * mark.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace Ixtarex.Logs
{
	public class StreamLogger : ILogger
	{
		private StreamWriter writer;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StreamLogger(StreamWriter writer)
		{
			this.writer = writer;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StreamLogger(Stream stream, Encoding encoding)
			: this(new StreamWriter(stream, encoding))
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StreamLogger(Stream stream)
			: this(stream, new UTF8Encoding(true))
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EntryAdded(LogEntry entry)
		{
			// Locking on the writer keeps entries from concurrent threads from interleaving in the
			// output.
			lock (writer)
			{
				writer.Write(LogLogger.EntryToString(entry));
				// Flushing per entry pushes the text to the stream at once instead of waiting for
				// the writer's buffer to fill.
				writer.Flush();
			}
		}
	}
}
