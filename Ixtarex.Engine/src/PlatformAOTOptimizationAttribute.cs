using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// How the ahead-of-time compiled platforms treat a member; PreventInlining keeps it out of line,
	/// as MethodImpl(NoInlining) does.
	/// </summary>
	public class PlatformAOTOptimizationAttribute : Attribute
	{
		public bool PreventInlining { get; set; }
	}
}
