/*
 * Holds the stack trace's native handle and its lifetime. The constructor creates the trace
 * through CrashlyticsStackTrace_Construct, and Dispose releases it once, raising Disposing first
 * while the handle is still valid. Each extern is looked up in the process itself through
 * "__Internal", and strings are marshalled as null-terminated C strings.
 */
using System;
using SysDiag = System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	public partial class CrashlyticsStackTrace : global::System.IDisposable, INativeReference
	{
		[Ixtarex.Templates.TemplateIgnore(true)]
		private global::System.IntPtr self;
		private global::System.Action _Disposing;
		private bool autoDestroy;
		private bool disposed;

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CrashlyticsStackTrace_Destruct(global::System.IntPtr self);

		[Ixtarex.Templates.TemplateIgnore(true)]
		global::System.IntPtr INativeReference.Self { get { return self; } }

		protected event global::System.Action Disposing { add { _Disposing += value; } remove { _Disposing -= value; } }

		/// <summary>
		/// With autoDestroy the wrapper owns the native object and destroys it when disposed.
		/// </summary>
		protected void InitSelf(global::System.IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		/// <summary>
		/// Returns early when self is zero, so Disposing is not raised for a trace without a
		/// handle. Zeroing self afterwards means later native calls get a null handle, not a freed
		/// one.
		/// </summary>
		private void CloseHandle()
		{
			if (self == global::System.IntPtr.Zero)
				return;
			_Disposing?.Invoke();
			if (autoDestroy)
				CrashlyticsStackTrace_Destruct(self);
			self = global::System.IntPtr.Zero;
		}

		/// <summary>
		/// disposed is set after CloseHandle, so a second Dispose returns before raising Disposing
		/// again.
		/// </summary>
		public void Dispose()
		{
			if (disposed)
				return;
			CloseHandle();
			disposed = true;
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern global::System.IntPtr CrashlyticsStackTrace_Construct(int capacity);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CrashlyticsStackTrace_SetEntry(global::System.IntPtr self, int index, [MarshalAs(UnmanagedType.LPStr)] string klass, [MarshalAs(UnmanagedType.LPStr)] string method, [MarshalAs(UnmanagedType.LPStr)] string file, int line);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern int CrashlyticsStackTrace_GetCount(global::System.IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern global::System.IntPtr CrashlyticsStackTrace_GetPtr(global::System.IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CrashlyticsStackTrace(int capacity)
		{
			ConstructNative(capacity);
		}

		/// <summary>
		/// Each read builds a new CrashlyticsStackTraceRef through the implicit conversion.
		/// </summary>
		public CrashlyticsStackTraceRef NativeRef { [MethodImpl(MethodImplOptions.NoInlining)] get { return this; } }
	}
}
