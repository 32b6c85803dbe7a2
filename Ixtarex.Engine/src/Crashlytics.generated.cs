/*
 * Declares the crash reporter's native entry points and the lifecycle of the handle kept in self.
 * InitSelf stores the handle, the instance wrappers pass it to each native call, and
 * INativeReference.Self exposes it. Dispose closes it through CloseHandle, which raises Disposing,
 * destroys the native object only when the wrapper owns it, and then zeroes self. The static
 * constructor wraps the shared instance with autoDestroy false, so disposing that instance leaves
 * the native object alive.
 */
using System;
using SysDiag = System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	public partial class Crashlytics : global::System.IDisposable, INativeReference
	{
		/// <summary>
		/// Called only from CloseHandle, and only when autoDestroy marks the native object as owned
		/// by this wrapper.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Crashlytics_Destruct(global::System.IntPtr self);

		/// <summary>
		/// An explicit implementation, so the handle is reachable only through an INativeReference
		/// reference, not as a public member.
		/// </summary>
		[Ixtarex.Templates.TemplateIgnore(true)]
		global::System.IntPtr INativeReference.Self { get { return self; } }

		/// <summary>
		/// Protected, so only this class and its subclasses can subscribe; handlers run inside
		/// CloseHandle while self still holds a live handle.
		/// </summary>
		protected event global::System.Action Disposing { add { _Disposing += value; } remove { _Disposing -= value; } }

		/// <summary>
		/// With autoDestroy the wrapper owns the native object and destroys it when disposed.
		/// </summary>
		protected void InitSelf(global::System.IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		private void CloseHandle()
		{
			// A zero handle means there is nothing to release, so Disposing is not raised when a
			// wrapper never got a handle or was already closed.
			if (self == global::System.IntPtr.Zero)
				return;
			// Raised before destruction, so handlers can still reach the native object through
			// self.
			_Disposing?.Invoke();
			// The shared instance was initialized with false, so this branch skips it and the
			// native object outlives the wrapper.
			if (autoDestroy)
				Crashlytics_Destruct(self);
			// Zeroing marks the handle closed, so a second CloseHandle returns at once.
			self = global::System.IntPtr.Zero;
		}

		public void Dispose()
		{
			if (disposed)
				return;
			// If a Disposing handler or the destruct call throws, self and disposed both stay
			// unchanged, so a later Dispose runs the whole sequence again.
			CloseHandle();
			disposed = true;
		}

		/// <summary>
		/// The static constructor wraps this pointer without ownership.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern global::System.IntPtr Crashlytics_GetInstancePtr();

		/// <summary>
		/// Native_Start passes the wrapper's own handle here; Start_Native uses the self-less entry
		/// point instead.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Crashlytics_Native_Start(global::System.IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Crashlytics_Native_Stop(global::System.IntPtr self);

		/// <summary>
		/// U1 reads a one-byte native bool; the default four-byte bool marshalling would read the
		/// wrong width.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool Crashlytics_GetEnabled(global::System.IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool Crashlytics_GetAvailable(global::System.IntPtr self);

		/// <summary>
		/// Both strings are marshalled as temporary null-terminated ANSI copies that last only for
		/// the call.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Crashlytics_SetString(global::System.IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string str, [MarshalAs(UnmanagedType.LPStr)] string key);

		/// <summary>
		/// The JSON travels as plain text; nothing on the managed side parses or checks it.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Crashlytics_SetObject(global::System.IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string json, [MarshalAs(UnmanagedType.LPStr)] string key);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Crashlytics_SetInt(global::System.IntPtr self, int value, [MarshalAs(UnmanagedType.LPStr)] string key);

		/// <summary>
		/// Marshalled as one byte to match the native bool width.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Crashlytics_SetBool(global::System.IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value, [MarshalAs(UnmanagedType.LPStr)] string key);

		/// <summary>
		/// The float crosses by value as a 32-bit float, the same type Set passes for float values.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Crashlytics_SetFloat(global::System.IntPtr self, float value, [MarshalAs(UnmanagedType.LPStr)] string key);

		/// <summary>
		/// The last argument is the pointer from CrashlyticsStackTrace.Ptr, and that trace must
		/// stay undisposed until the call returns.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Crashlytics_LogCustomException(global::System.IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string name, [MarshalAs(UnmanagedType.LPStr)] string reason, global::System.IntPtr CrashlyticsStackTrace_Ptr);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Crashlytics_LogMessage(global::System.IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string message);

		/// <summary>
		/// These static entry points mirror the instance ones above but take no self pointer.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Crashlytics_Start_Native();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Crashlytics_Stop_Native();

		/// <summary>
		/// Marshalled as one byte, like the instance getters.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool Crashlytics_GetIsEnabled();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool Crashlytics_GetIsAvailable();

		/// <summary>
		/// LogExceptionDirectly writes its exception-type and stack-trace keys through this call.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Crashlytics_SetStringValue([MarshalAs(UnmanagedType.LPStr)] string str, [MarshalAs(UnmanagedType.LPStr)] string key);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Crashlytics_SetObjectValue([MarshalAs(UnmanagedType.LPStr)] string json, [MarshalAs(UnmanagedType.LPStr)] string key);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Crashlytics_SetIntValue(int value, [MarshalAs(UnmanagedType.LPStr)] string key);

		/// <summary>
		/// The bool is sent as one byte, like the instance SetBool.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Crashlytics_SetBoolValue([MarshalAs(UnmanagedType.U1)] bool value, [MarshalAs(UnmanagedType.LPStr)] string key);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Crashlytics_SetFloatValue(float value, [MarshalAs(UnmanagedType.LPStr)] string key);

		/// <summary>
		/// LogExceptionDirectly and LogParseFailure both report through this static call.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Crashlytics_RecordCustomException([MarshalAs(UnmanagedType.LPStr)] string name, [MarshalAs(UnmanagedType.LPStr)] string reason, global::System.IntPtr CrashlyticsStackTrace_Ptr);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Crashlytics_LogDebugMessage([MarshalAs(UnmanagedType.LPStr)] string message);
	}
}
