/*
 * Exposes device, screen, location, clipboard and process facilities of the host through static
 * members that forward to native functions linked into the running executable. Wrappers such as
 * ViewportPixelWidth, CurrentPlatform or PasteText call their extern counterpart on every access,
 * with no caching, so each result reflects native state at the moment of the call. Strings that
 * the wrappers read back arrive as pointers and are copied into managed strings as UTF-16, while
 * booleans crossing the boundary are marshaled as single bytes to match a one-byte native bool.
 * The class holds no instance state; every member is static.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Suppresses the code-analysis warning about a class depending on too many other types; the
	/// attribute affects static analysis only, not runtime behaviour.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public class PlatformInfo
	{
		/// <summary>
		/// Values cross the native boundary as their underlying int in declaration order: Win32 is
		/// 0, iOS 1, Android 2, and so on up to Unknown at 7. The native side must use the same
		/// numbering, and inserting or reordering members here shifts every later value.
		/// </summary>
		public enum PlatformType
		{
			Win32,
			iOS,
			Android,
			Linux,
			Windows8,
			WindowsPhone8,
			Steam,
			Unknown
		};

		public static float PhysicalDiagonalScreenSize { get; }

		/// <summary>
		/// Each read calls into native code, so two reads around a resize can return different
		/// widths; read width and height once, together, when a consistent pair is needed.
		/// </summary>
		public static int ViewportPixelWidth { [MethodImpl(MethodImplOptions.NoInlining)] get { return PlatformInfo_GetViewportPixelWidth(); } }

		/// <summary>
		/// "__Internal" binds to symbols in the running executable itself rather than a separately
		/// loaded library, so the native function must be statically linked into the app; Cdecl
		/// must match how the native side was compiled or the stack is left unbalanced.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetViewportPixelWidth")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern int PlatformInfo_GetViewportPixelWidth();

		public static int ViewportPixelHeight { [MethodImpl(MethodImplOptions.NoInlining)] get { return PlatformInfo_GetViewportPixelHeight(); } }

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetViewportPixelHeight")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern int PlatformInfo_GetViewportPixelHeight();

		public static string Operator { get; }

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PlatformInfo_GetDeviceType")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr PlatformInfo_GetDeviceType();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void MakeVibrate (int duration)
		{
			// duration is passed unchanged; its unit and any limits are decided by the native
			// function.
			PlatformInfo_MakeVibrate(duration);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_MakeVibrate")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void PlatformInfo_MakeVibrate(int duration);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetPushTransportMode")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr PlatformInfo_GetPushTransportMode();

		/// <summary>
		/// MarshalAs I1 reads the return as a single byte; without it the default marshaling
		/// expects a four-byte BOOL and would also read bytes that a one-byte native bool never
		/// set.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_HasEnoughDiskSpace")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.I1)]
		static extern bool PlatformInfo_HasEnoughDiskSpace();


		/// <summary>
		/// The url argument is marshaled to a temporary null-terminated native string that lives
		/// only for the duration of the call, so the native side must copy it if it keeps it.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_PopulateURLParameters")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr PlatformInfo_PopulateURLParameters(string url);


		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_IsDevelopment")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.I1)]
		static extern bool PlatformInfo_IsDevelopment();

		/// <summary>
		/// True on a development build, false on the production one.
		/// </summary>
		public static bool IsDevelopment
		{
			// Asks native code on every read and caches nothing, so the value is whatever the
			// native function returns at that moment.
			get { return PlatformInfo_IsDevelopment(); }
		}

		public static string AllTalrolinInfo { 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				// The native function returns a pointer to a null-terminated UTF-16 buffer. The
				// pointer is not freed here, so the buffer stays owned by the native side and must
				// remain valid until it has been copied.
				IntPtr resPtr =  PlatformInfo_GetAllTalrolinInfo();
				// PtrToStringUni copies characters up to the first null into a new managed string
				// and returns null when the pointer is IntPtr.Zero.
				string response = Marshal.PtrToStringUni(resPtr);

				return response;
			}
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetAllTalrolinInfo")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr PlatformInfo_GetAllTalrolinInfo();

		/// <summary>
		/// The platform the device tells.
		/// </summary>
	    public static PlatformType CurrentPlatform { [MethodImpl(MethodImplOptions.NoInlining)] get { return PlatformInfo_GetCurrentPlatform(); } }

		/// <summary>
		/// The enum return is marshaled as its underlying int with no range check: a native value
		/// of 2 becomes Android, while a value outside 0 to 7 yields a PlatformType that matches no
		/// named member.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetCurrentPlatform")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern PlatformType PlatformInfo_GetCurrentPlatform();

		public static string DeviceName { get; }

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetDeviceName")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr PlatformInfo_GetDeviceName();

		public static string DeviceModel { get; }

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetDeviceModel")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr PlatformInfo_GetDeviceModel();

		public static string Firmware { get; }

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetFirmware")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr PlatformInfo_GetFirmware();

		public static ulong PhysicalMemory { get; }

		/// <summary>
		/// The native function must return a full 64-bit unsigned value to match UInt64; a narrower
		/// native return would leave the upper bits undefined.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetPhysicalMemory")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern UInt64 PlatformInfo_GetPhysicalMemory();

		public static int ScreenPixelWidth { [MethodImpl(MethodImplOptions.NoInlining)] get { return PlatformInfo_GetScreenPixelWidth(); } }

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetScreenPixelWidth")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern int PlatformInfo_GetScreenPixelWidth();

		public static int ScreenPixelHeight { [MethodImpl(MethodImplOptions.NoInlining)] get { return PlatformInfo_GetScreenPixelHeight(); } }

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetScreenPixelHeight")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern int PlatformInfo_GetScreenPixelHeight();

		public static string MacAddress { get; }

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetMacAddress")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr PlatformInfo_GetMacAddress();

		public static string Idfa { get; }

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetIdfa")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr PlatformInfo_GetIdfa();

		public static string Idfv { get; }

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetIdfv")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr PlatformInfo_GetIdfv();

		public static bool IdfaOptout { get; }

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetIdfaOptout")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.I1)]
		static extern bool PlatformInfo_GetIdfaOptout();

		public static bool JailBroken { get; }

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetJailBroken")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.I1)]
		static extern bool PlatformInfo_GetJailBroken();

		public static bool DeviceHasNotch { get; }

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetDeviceHasNotch")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.I1)]
		static extern bool PlatformInfo_GetDeviceHasNotch();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetHDIDFV")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr PlatformInfo_GetHDIDFV();


		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetSerial")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr PlatformInfo_GetSerial();

		public static float ScreenInchWidth { get; }

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetScreenInchWidth")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern float PlatformInfo_GetScreenInchWidth();

		public static float ScreenInchHeight { get; }

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetScreenInchHeight")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern float PlatformInfo_GetScreenInchHeight();

		public static int DensityDpi { get; }

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetDensityDpi")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern int PlatformInfo_GetDensityDpi();

		public static string AndroidID { get; }

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetAndroidID")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr PlatformInfo_GetAndroidID();


		/// <summary>
		/// command and workDir become native strings that are valid only during the call, and
		/// inheritHandles is passed as a single byte to match a one-byte native bool.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_StartProcess")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void PlatformInfo_StartProcess(string command, string workDir, [MarshalAs(UnmanagedType.I1)] bool inheritHandles);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StartProcess (string command, string workDir, [MarshalAs(UnmanagedType.I1)] bool inheritHandles)
		{
			// The arguments are forwarded unchanged; a null command or workDir reaches the native
			// function as a null pointer.
			PlatformInfo_StartProcess(command, workDir, inheritHandles);
			
		}

		public static int ViewportHandleWidth { get; }

		public static int ViewportHandleHeight { get; }

		/// <summary>
		/// The device's last known location: its status (0 when none is known), latitude and
		/// longitude in degrees.
		/// </summary>
		public static int UserLocationStatus { [MethodImpl(MethodImplOptions.NoInlining)] get { return PlatformInfo_GetUserLocationStatus(); } }

		/// <summary>
		/// Latitude, longitude and status are each a separate native call, so if the location
		/// updates between reads, the three values may not describe the same fix; nothing here ties
		/// them together.
		/// </summary>
		public static double UserLocationLatitude { [MethodImpl(MethodImplOptions.NoInlining)] get { return PlatformInfo_GetUserLocationLatitude(); } }

		public static double UserLocationLongitude { [MethodImpl(MethodImplOptions.NoInlining)] get { return PlatformInfo_GetUserLocationLongtitude(); } }

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetUserLocationStatus")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern int PlatformInfo_GetUserLocationStatus();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetUserLocationLatitude")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern Double PlatformInfo_GetUserLocationLatitude();

		/// <summary>
		/// The EntryPoint string must match the exported native symbol character for character;
		/// renaming the managed method does not change which symbol is bound.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetUserLocationLongtitude")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern Double PlatformInfo_GetUserLocationLongtitude();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetUserLocationAccuracy")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern float PlatformInfo_GetUserLocationAccuracy();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_GetUserLocationTimestamp")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr PlatformInfo_GetUserLocationTimestamp();

		public static string Platform
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return "";
			}
		}

		/// <summary>
		/// permission is a plain int whose meaning is defined by the native side; the answer comes
		/// back as a one-byte bool.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_IsPermissionEnabled")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.I1)]
		static extern bool PlatformInfo_IsPermissionEnabled(int permission);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_RequestPermission")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.I1)]
		static extern bool PlatformInfo_RequestPermission(int permission, [MarshalAs(UnmanagedType.I1)] bool value);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SendRecruitment (string title, string message, string intentTitle)
		{
			// All three strings are forwarded unchanged as temporary native strings; a null
			// argument arrives as a null pointer.
			PlatformInfo_SendRecruitment(title, message, intentTitle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CopyText (string text)
		{
			// text is marshaled to a temporary native string for the call only, so the native side
			// must copy it if it keeps it past the call.
			PlatformInfo_CopyText(text);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string PasteText ()
		{
			// The returned pointer stays owned by native code; it is copied below and never freed
			// here.
			IntPtr resPtr = PlatformInfo_PasteText();
			// If native code returns IntPtr.Zero, PtrToStringUni yields null, so callers must
			// handle a null result as well as an empty string.
			string response = Marshal.PtrToStringUni(resPtr);
			return response;
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_SendRecruitment")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void PlatformInfo_SendRecruitment(string title, string message, string intentTitle);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_CopyText")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void PlatformInfo_CopyText(string text);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="PlatformInfo_PasteText")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern IntPtr PlatformInfo_PasteText();
	}
}
