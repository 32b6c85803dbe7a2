/*
 * Builds a text stack trace of the current thread, one "file line number" line per frame, for the
 * IStackTraceProvider contract.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;

namespace Ixtarex.Logs
{
	public class DefaultStackTraceProvider : IStackTraceProvider
	{
		public string StackTrace
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				StringBuilder stringBuilder = new StringBuilder();
				StackFrame[] frames = new StackTrace(5, true).GetFrames();
				foreach (StackFrame stackFrame in frames)
				{
					stringBuilder.Append(stackFrame.GetFileName());
					stringBuilder.Append(" line ");
					stringBuilder.Append(stackFrame.GetFileLineNumber());
					stringBuilder.Append('\n');
				}
				string text = stringBuilder.ToString();
				stringBuilder.Length = 0;
				return text;
			}
		}
	}
}
