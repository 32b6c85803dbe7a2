using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine.Render
{
	/// <summary>
	/// The engine's draw entry points that the native wrappers hand their render data to.
	/// </summary>
	internal static class Internal
	{
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeTextfieldRender")]
		internal static extern void NativeTextfieldRender(IntPtr self, IntPtr data);
	}
}
