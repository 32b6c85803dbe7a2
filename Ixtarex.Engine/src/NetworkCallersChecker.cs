using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Checks the caller of a synchronized member: the network state is changed on the game's thread,
	/// where the synchronization reads it; a change from elsewhere is reported.
	/// </summary>
	public static class NetworkCallersChecker
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Assert([CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
		{
			var context = GameApplication.Instance?.Context;
			if (context != null && !context.IsOnExecutingThread)
				global::Ixtarex.Log.Warning("A synchronized member was set off the game thread", "Network", null, null, file, member, line);
		}
	}
}
