using System.Runtime.CompilerServices;

namespace Ixtarex.Logs
{
	/// <summary>
	/// Channels are log categories: each returns its LogCategory preset, so an entry logged on a
	/// channel is filtered like any other category.
	/// </summary>
	public static class LogChannel
	{
		public static LogCategory Core
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return LogCategory.Core;
			}
		}
	}
}
