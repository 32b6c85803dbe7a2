/*
 * Binds to native ping routines linked into the running executable. Native code can be given a
 * PingRequestedFunction to call when it wants a ping, and a boolean ping result goes back through
 * RemoteFileServiceManager_SetPingResult.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public class RemoteFileServiceManager
	{
		public delegate void PingRequestedFunction();
		static PingRequestedFunction PingRequestDelegate;

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="RemoteFileServiceManager_SetPingRequestedFunctionCallback_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void RemoteFileServiceManager_SetPingRequestedFunctionCallback_private(PingRequestedFunction callback);


		/// <summary>
		/// result crosses the boundary as a single byte to match a one-byte native bool.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="RemoteFileServiceManager_SetPingResult")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void RemoteFileServiceManager_SetPingResult([MarshalAs(UnmanagedType.I1)] bool result);


		/// <summary>
		/// MonoPInvokeCallback lets ahead-of-time compiled Mono hand this static method to native
		/// code as a function pointer whose signature must match PingRequestedFunction.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[MonoTouch.MonoPInvokeCallback(typeof(PingRequestedFunction))]
		static void PingRequested()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RegisterCallbacks()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetPingRequestedFunctionCallback_private(PingRequestedFunction callback)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetPingResult([MarshalAs(UnmanagedType.I1)] bool result)
		{
		}
	}
}
