/*
 * Exposes a native game-options and device-information layer to managed code through Cdecl
 * P/Invoke entry points linked into the running process. The private extern declarations cover
 * option counts, option names and typed option values looked up by name. They also cover profile
 * queries keyed by a profile-type string, a GPU profile override that can be set and removed, a
 * stage marker with a matching reader, and a set of device facts. Four public static wrappers
 * forward their arguments unchanged to initialization, the GPU override pair and the stage marker,
 * and device facts appear as static getter-only properties.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Holds no instance state: every member is static, so all callers share whatever state the
	/// native side keeps behind these entry points.
	/// </summary>
	public class GameOptionManager
	{
		/// <summary>
		/// Members take implicit values 0 to 4 in declaration order, for example SAFE is 0,
		/// GAME_OPTIONS is 2 and CRASH is 4. MarkApplicationReachedToStage and
		/// GameOptionManager_GetStageApplicationReachedTo use a plain int, so a STAGE value has to
		/// be cast to int on the way in and the returned int cast back, which also lets values
		/// outside 0 to 4 through.
		/// </summary>
		public enum STAGE
		{
			SAFE,
			GAME_SETTINGS,
			GAME_OPTIONS,
			INIT_APPLICATION,
			CRASH
		}

		/// <summary>
		/// The "__Internal" library name makes the runtime resolve the symbol in the program's own
		/// image rather than in a separately loaded library. UnmanagedType.U1 reads the returned
		/// bool as a single byte; without it the default bool marshaling expects a four-byte value,
		/// and stray upper bytes could turn a native false into true.
		/// </summary>
		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool GameOptionManager_IsGameOptionEnabled();
		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool GameOptionManager_IsGameOptionInitialized();

		/// <summary>
		/// Each managed string argument is copied into a temporary null-terminated native string
		/// that exists only for the duration of the call, so the native side must copy it if it
		/// needs to keep it; a null argument arrives as a null pointer.
		/// </summary>
		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameOptionManager_InitializeGameOption(string gameoptionsJson, string clientId);

		/// <summary>
		/// There is one count getter for each option type: int, float, boolean and string. Each one
		/// pairs with the name getter of the same type that takes an int index.
		/// </summary>
		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int GameOptionManager_GetIntOptionsCount();
		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int GameOptionManager_GetFloatOptionsCount();
		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int GameOptionManager_GetBooleanOptionsCount();
		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int GameOptionManager_GetStringOptionsCount();

		/// <summary>
		/// The name comes back as a raw IntPtr rather than a string. If the return type were
		/// string, the marshaler would copy the text and then free the native buffer itself, while
		/// an IntPtr leaves that buffer untouched and needs explicit conversion, for example with
		/// Marshal.PtrToStringAnsi.
		/// </summary>
		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameOptionManager_GetIntOptionName(int index);
		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameOptionManager_GetFloatOptionName(int index);
		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameOptionManager_GetBooleanOptionName(int index);
		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameOptionManager_GetStringOptionName(int index);

		/// <summary>
		/// Each typed getter looks up one option by its name string, and the return type chooses
		/// which of the four option kinds is read.
		/// </summary>
		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int GameOptionManager_GetOptionInt(string pref);
		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float GameOptionManager_GetOptionFloat(string pref);
		/// <summary>
		/// Uses U1 for the same reason as the other bool returns: the native side gives back a
		/// single byte.
		/// </summary>
		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool GameOptionManager_GetOptionBoolean(string pref);
		/// <summary>
		/// The string option value is returned as a pointer for the same reason the name getters
		/// are, so the marshaler never frees the native text.
		/// </summary>
		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameOptionManager_GetOptionString(string pref);

		/// <summary>
		/// Like the other profile queries below, this takes a profile-type string and reports on
		/// the profile of that type, here returning its loaded profile name as a native pointer.
		/// </summary>
		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameOptionManager_GetLoadedProfileName(string profileType);

		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool GameOptionManager_HasBetterQuality(string profileType);

		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool GameOptionManager_HasBetterPerformance(string profileType);

		/// <summary>
		/// Takes a profile number, while RemoveGPUOverriddenProfile clears the override and takes
		/// no arguments, so the two form a set-and-clear pair.
		/// </summary>
		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameOptionManager_SetGPUOverriddenProfile(int profileNo);

		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameOptionManager_RemoveGPUOverriddenProfile();

		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameOptionManager_GetOptimalProfileName(string profileType);

		/// <summary>
		/// Takes a raw int; see STAGE for the value mapping.
		/// GameOptionManager_GetStageApplicationReachedTo reads the stored value back as an int.
		/// </summary>
		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameOptionManager_MarkApplicationReachedToStage(int value);

		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int GameOptionManager_GetStageApplicationReachedTo();

		/// <summary>
		/// Each device text value declared from here on comes back as an IntPtr and carries a
		/// _private suffix, matching the protected IntPtr properties further down.
		/// </summary>
		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameOptionManager_GetDeviceId_private();

		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameOptionManager_GetDeviceClientId_private();

		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameOptionManager_GetDeviceManufacturer_private();

		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameOptionManager_GetDeviceModel_private();

		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameOptionManager_GetDevicePlatform_private();

		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameOptionManager_GetDeviceGPU_private();

		/// <summary>
		/// Numeric device facts such as core count, CPU frequency, memory, pixel size, feature
		/// level and storage are returned as plain 32-bit ints with no marshaling attribute.
		/// </summary>
		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int GameOptionManager_GetDeviceCPUNumCores();

		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int GameOptionManager_GetDeviceCPUMaxFrequency();

		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameOptionManager_GetDeviceBuildDevice_private();

		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameOptionManager_GetDeviceBuildProduct_private();

		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameOptionManager_GetDeviceChipset_private();

		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameOptionManager_GetDeviceArchitecture_private();

		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameOptionManager_GetDeviceMicroArchitecture_private();
		
		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameOptionManager_GetDeviceFirmware_private();

		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int GameOptionManager_GetDeviceTotalMemory();

		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int GameOptionManager_GetDevicePixelWidth();

		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int GameOptionManager_GetDevicePixelHeight();

		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameOptionManager_GetDeviceSOC_private();

		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int GameOptionManager_GetDeviceGraphicsFeatureLevel();

		[DllImport("__Internal",CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int GameOptionManager_GetDeviceTotalStorageSize();
		
		/// <summary>
		/// This is a getter-only static auto-property, and so is each device property below. The
		/// language only lets such a property be assigned in a static field initializer or a static
		/// constructor, so after type initialization its value cannot change.
		/// </summary>
		public static string DeviceArchitecture
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static string DeviceBuildDevice
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static string DeviceBuildProduct
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static string DeviceChipset
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static string DeviceClientId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static string DeviceFirmware
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static string DeviceGPU
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static string DeviceId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static string DeviceManufacturer
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static string DeviceMicroArchitecture
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static string DeviceModel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static string DevicePlatform
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static string DeviceSOC
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// Forwards the options JSON and client id unchanged, with no null or format check on the
		/// managed side; both strings are marshaled as temporary native copies for the duration of
		/// the call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void InitializeGameOption(string gameoptionsJson, string clientId)
		{
			GameOptionManager_InitializeGameOption(gameoptionsJson,clientId);
		}

		/// <summary>
		/// Passes the profile number straight through, so any range check on it can only happen on
		/// the native side.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetGPUOverriddenProfile(int profileNo)
		{
			GameOptionManager_SetGPUOverriddenProfile(profileNo);
		}

		/// <summary>
		/// Undoes SetGPUOverriddenProfile; it has no arguments and no return value, so the caller
		/// gets no indication of whether an override was in effect.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RemoveGPUOverriddenProfile()
		{
			GameOptionManager_RemoveGPUOverriddenProfile();
		}

		/// <summary>
		/// Accepts any int, not just STAGE values; cast a STAGE member to int to pass it, for
		/// example (int)STAGE.INIT_APPLICATION gives 3.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void MarkApplicationReachedToStage(int value)
		{
			GameOptionManager_MarkApplicationReachedToStage(value);
		}

		/// <summary>
		/// This protected IntPtr property, like the other _private ones, mirrors a public string
		/// property of the same base name, so derived classes can read the raw pointer form while
		/// other callers see text.
		/// </summary>
		protected static IntPtr DeviceId_private
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		protected static IntPtr DeviceFirmware_private
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		protected static IntPtr DeviceSOC_private
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// Numeric device properties are plain ints with no units stated in this class, so
		/// DevicePixelHeight and DevicePixelWidth are only meaningful when read together as a pair.
		/// </summary>
		public static int DevicePixelHeight
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		protected static IntPtr DeviceBuildDevice_private
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		protected static IntPtr DeviceBuildProduct_private
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		protected static IntPtr DeviceManufacturer_private
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		protected static IntPtr DeviceMicroArchitecture_private
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static int DevicePixelWidth
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static int DeviceGraphicsFeatureLevel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static int DeviceCPUMaxFrequency
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		protected static IntPtr DeviceModel_private
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		protected static IntPtr DevicePlatform_private
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		protected static IntPtr DeviceClientId_private
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		protected static IntPtr DeviceChipset_private
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static int DeviceCPUNumCores
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static int DeviceTotalStorageSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static int DeviceTotalMemory
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		protected static IntPtr DeviceGPU_private
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		protected static IntPtr DeviceArchitecture_private
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}
	}
}
