/*
 * Declares native entry points for creating, reading, measuring and freeing native strings, and
 * disposes the wrapper's native handle.
 */
using System;
using SysDiag = System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	public partial class MoreMarshal : global::System.IDisposable, INativeReference
	{
		[Ixtarex.Templates.TemplateIgnore(true)]
		private global::System.IntPtr self;
		private global::System.Action _Disposing;
		private bool autoDestroy;
		private bool disposed;

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MoreMarshal_Destruct(global::System.IntPtr self);

		[Ixtarex.Templates.TemplateIgnore(true)]
		global::System.IntPtr INativeReference.Self
		{
			get { return self; }
		}

		/// <summary>
		/// Unlike the stack trace's CloseHandle, this raises Disposing even when self is already
		/// zero. The native object is destroyed only when the handle is set and owned, and disposed
		/// makes later calls return at once.
		/// </summary>
		public void Dispose()
		{
			if (disposed)
			{
				return;
			}
			if (_Disposing != null)
			{
				_Disposing();
			}
			if (self != global::System.IntPtr.Zero && autoDestroy)
			{
				MoreMarshal_Destruct(self);
			}
			self = global::System.IntPtr.Zero;
			disposed = true;
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern global::System.IntPtr MoreMarshal_CreateNativeString([MarshalAs(UnmanagedType.LPStr)] string data);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MoreMarshal_DestroyNativeString(global::System.IntPtr nativeString);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern global::System.IntPtr MoreMarshal_NativeStringToString(global::System.IntPtr nativeString);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern int MoreMarshal_GetNativeStringByteCount(global::System.IntPtr nativeString);
	}
}
