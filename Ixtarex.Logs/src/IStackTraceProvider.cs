/*
 * Contract for a source of the stack-trace text, produced fresh on each read.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Logs
{
	public interface IStackTraceProvider
	{
		string StackTrace
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}
	}
}
