/*
 * Declares the managed face of a native tracking layer. It has private P/Invoke bindings to C
 * functions linked into the same executable, a matching set of public static methods, and a
 * delegate type that native code can call back through. Every binding uses the cdecl convention
 * and a fixed entry-point name, so each managed signature must line up exactly with its native
 * export in argument count, order and width. Values cross as plain integers, enums, one-byte
 * booleans, strings and raw pointers. The class holds no fields and no instance state.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    public class TrackingManager
    {
        #region External DLL methods

        /// <summary>
        /// "__Internal" resolves the symbol from the main program image rather than a separate
        /// library, which is how Mono binds to statically linked native code. The U1 return reads a
        /// one-byte C bool, where default bool marshaling would read a four-byte value.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingManager_IsEuropeanCountry")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool TrackingManager_IsEuropeanCountry(string countryCode);

        /// <summary>
        /// Native code keeps only a function pointer to the delegate passed here. The managed
        /// delegate must stay referenced elsewhere for as long as native code may call it, or the
        /// garbage collector can reclaim it and leave that pointer dangling.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingManager_SetGetIapGameParametersCallback")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TrackingManager_SetGetIapGameParametersCallback(GetIapGameParametersFunction callback);

        /// <summary>
        /// Returns a raw pointer, so the runtime does no string conversion or freeing on return.
        /// Reading it needs an explicit conversion such as Marshal.PtrToStringAnsi, which yields
        /// null for IntPtr.Zero.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingManager_GetLastTrackingTransactionID")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr TrackingManager_GetLastTrackingTransactionID();

        /// <summary>
        /// Same raw-pointer return as the transaction ID binding above, with the same explicit
        /// conversion needed to read it.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingManager_GetLastTrackingContentID")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr TrackingManager_GetLastTrackingContentID();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingManager_DisableGeoLocator")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TrackingManager_DisableGeoLocator();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingManager_EnableGeoLocator")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TrackingManager_EnableGeoLocator();

        /// <summary>
        /// One-byte boolean return, as with the country query; without U1 the runtime would read
        /// four bytes from a one-byte result.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingManager_IsGeolocationEnabled")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool TrackingManager_IsGeolocationEnabled();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingManager_SetDatacenter")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TrackingManager_SetDatacenter(string dc);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingManager_IsInFirstLaunch")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool TrackingManager_IsInFirstLaunch();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingManager_IsInternetAvailable")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool TrackingManager_IsInternetAvailable();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingManager_SetFirstLaunchTracked")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TrackingManager_SetFirstLaunchTracked();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingManager_TrackUserDemographicsInfo")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TrackingManager_TrackUserDemographicsInfo(int age, int gender);

        /// <summary>
        /// Both enums cross as their underlying integer values, so the native side must use the
        /// same numbering for every member.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingManager_TrackOnlineConnectivity")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TrackingManager_TrackOnlineConnectivity(ConnectivityType type, ConnectivityStatus status, string details);

        /// <summary>
        /// The bool parameter is marshaled as a single byte. Without U1 it would be passed at
        /// four-byte width and the native side would read the wrong size.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingManager_TrackLoadingTimeStarted")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TrackingManager_TrackLoadingTimeStarted(uint id, [MarshalAs(UnmanagedType.U1)] bool pauseInBackground);

        /// <summary>
        /// Each binding from here through GetLoadingTime passes a single uint key and nothing else,
        /// leaving the native side to select which timing entry it acts on.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingManager_TrackLoadingTimeFinished")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TrackingManager_TrackLoadingTimeFinished(uint id);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingManager_ResetLoadingTime")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TrackingManager_ResetLoadingTime(uint actionId);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingManager_PauseLoadingTime")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TrackingManager_PauseLoadingTime(uint actionId);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingManager_ResumeLoadingTime")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TrackingManager_ResumeLoadingTime(uint actionId);

        /// <summary>
        /// Returns an unsigned 32-bit value whose unit is set by the native side.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingManager_GetLoadingTime")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern uint TrackingManager_GetLoadingTime(uint actionId);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingManager_TrackPointcutEventStats")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TrackingManager_TrackPointcutEventStats(string stats);

        /// <summary>
        /// Eleven string fields follow the pointcut id and are matched purely by position.
        /// Reordering or dropping one here without the same native change shifts every later field
        /// into the wrong slot. Fields such as quantity and success are strings too, so callers
        /// format them before the call.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingManager_TrackPointcutEventFull")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TrackingManager_TrackPointcutEventFull(uint pointcut,
            string first_time, string item, string level, string mission, string popup_id,
            string quantity, string resumed, string section, string store, string success, string trophy);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingManager_TrackPointcutEventName")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TrackingManager_TrackPointcutEventName(uint pointcut);

        /// <summary>
        /// Takes the event payload already serialized as JSON text, so the native side receives
        /// only that string and the numeric event id.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingManager_TrackEvent_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TrackingManager_TrackEvent_private(uint eventName, string dataJson);

        #endregion

        #region Methods

        /// <summary>
        /// Accepts an arbitrary object, whereas the lower-level TrackEvent_private and its native
        /// binding take the payload as a JSON string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TrackEvent(uint eventId, Object data)
        {
        }

        /// <summary>
        /// Takes the same delegate type the native callback binding expects; see
        /// GetIapGameParametersFunction for what native code passes and receives.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetGetIapGameParametersCallback(GetIapGameParametersFunction callback)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DisableGeoLocator()
        {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void EnableGeoLocator()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetDatacenter(string dc)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetFirstLaunchTracked()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TrackUserDemographicsInfo(int age, int gender)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TrackOnlineConnectivity(ConnectivityType type, ConnectivityStatus status, string details)
        {
        }

        /// <summary>
        /// MarshalAs only affects marshaling when a call crosses into native code, so on this
        /// managed method it only mirrors the extern signature.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TrackLoadingTimeStarted(uint id, [MarshalAs(UnmanagedType.U1)] bool pauseInBackground)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TrackLoadingTimeFinished(uint id)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ResetLoadingTime(uint actionId)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PauseLoadingTime(uint actionId)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ResumeLoadingTime(uint actionId)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TrackPointcutEventStats(string stats)
        {
        }

        /// <summary>
        /// Parameters mirror the native binding one-for-one and in the same order, so a change to
        /// either list must be made to both.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TrackPointcutEventFull(uint pointcut,
            string first_time, string item, string level, string mission, string popup_id,
            string quantity, string resumed, string section, string store, string success, string trophy)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TrackPointcutEventName(uint pointcut)
        {
        }

        /// <summary>
        /// Protected rather than public, so only this class and subclasses can pass a
        /// pre-serialized JSON payload directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void TrackEvent_private(uint eventName, string dataJson)
        {
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Native code calls this with a one-byte bool and a string and gets an IntPtr back. Any
        /// memory that pointer refers to must stay valid after the callback returns, which a
        /// pointer into a managed object does not guarantee.
        /// </summary>
        public delegate IntPtr GetIapGameParametersFunction([MarshalAs(UnmanagedType.U1)] bool isBundle, string boughtJson);

        #endregion
    }
}
