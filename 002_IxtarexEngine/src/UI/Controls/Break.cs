using System.Diagnostics;
using System.Runtime.CompilerServices;
using Ixtarex.Logs;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// Stops an attached debugger where a control finds a value missing; the miss is logged.
	/// </summary>
	public static class Break
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void IfNull(object value, [CallerMemberName] string member = "")
		{
			if (value != null)
				return;
			Log.Error("A value is null in " + member);
			if (Debugger.IsAttached)
				Debugger.Break();
		}
	}
}
