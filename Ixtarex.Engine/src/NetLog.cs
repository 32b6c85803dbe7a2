using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The network trace: a call puts the member it is made from, with its file and line, in the
	/// log's "Net" category.
	/// </summary>
	public static class NetLog
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Log([CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
		{
			global::Ixtarex.Log.Debug(member, "Net", null, null, file, member, line);
		}
	}
}
