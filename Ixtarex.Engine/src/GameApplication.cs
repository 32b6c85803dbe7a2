/*
 * Wraps a native game engine application and drives its frame loop from managed code. The
 * constructor registers the object as the process-wide Instance, sets up the data paths, the world
 * list and its handlers, and static callback delegates, then builds the native object, keeping its
 * handle in self. It then loads the game assemblies and registers template types. Each frame the
 * native loop calls back into UpdateWorlds, which runs native tasks, posted work, the native
 * managers, the game definition world and every world, then renders. LoadGameDefinition,
 * Initialize and other calls that pass self must come after construction. Dispose tears down the
 * worlds, the definition world, the context and the native object in that order, then clears
 * Instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

using Ixtarex.Collections;
using static Ixtarex.OnlinePlatform.Federation;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Math = Ixtarex.Engine.Math;

using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Most wrappers pass the native handle self, which is zero before ConstructNative and after
	/// CloseHandle, so they only work between construction and disposal. The static callbacks reach
	/// the object only through the static instance field, so a second GameApplication takes over
	/// every native callback from the first.
	/// </summary>
	public class GameApplication : IGame, IDisposable, INativeReference
	{
		public delegate void AppFocusGainedFunction();
		public delegate void AppFocusLostFunction();
		public delegate void AppMinimizedFunction();
		public delegate void AppResumedFunction();
		public delegate void DataChangedDelegate(object sender, DataChangedEventArgs e);
		/// <summary>
		/// The shape of the callback that SetOnBuildFile_private hands to the engine: it is given a
		/// path and answers with a native pointer.
		/// </summary>
		public delegate IntPtr OnBuildFile(string path);
		public delegate void SignalTaskFunction();
		/// <summary>
		/// The shape of the per-frame callback passed to GameApplication_Construct. Its result
		/// tells the engine whether the managed side still ran the frame: false once the
		/// application is disposed or no instance exists.
		/// </summary>
		public delegate bool UpdateWorldsFunction(double frameTime, double dt);

		/// <summary>
		/// "__Internal" makes the runtime look up these entry points in the running program itself
		/// rather than in a separate library. All of them use the Cdecl convention.
		/// </summary>
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_Destruct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_Destruct(IntPtr self);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_SetDenormalFlushToZero")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_SetDenormalFlushToZero();
		/// <summary>
		/// Takes the five callbacks for frame, minimize, resume, focus lost and focus gained, then
		/// the root path, the data paths joined with ';', the features string and the DLC flag. It
		/// returns the handle that InitSelf stores.
		/// </summary>
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_Construct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private IntPtr GameApplication_Construct(UpdateWorldsFunction Update, AppMinimizedFunction appMinimizedFunction, AppResumedFunction appResumedFunction, AppFocusLostFunction appFocusLostFunction, AppFocusGainedFunction appFocusGainedFunction,  string rootPath, string dataPaths, string features, [MarshalAs(UnmanagedType.U1)] bool useDlc);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_Initialize")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_Initialize(IntPtr self, string splashscreenFileName, string splashWideScreenFileName);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_SetUseObfuscatedFileSystem")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_SetUseObfuscatedFileSystem(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool useObfuscated);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_GetDownloadProgress")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private IntPtr GameApplication_GetDownloadProgress(IntPtr self);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_SetDownloadProgress")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_SetDownloadProgress(IntPtr self, string progress);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_IsNullDriver")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		extern static private bool GameApplication_IsNullDriver(IntPtr self);
		/// <summary>
		/// Reached only through SetPlayMode_private, which World_PlayModeChanged calls for the
		/// active world alone.
		/// </summary>
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_SetPlayMode_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_SetPlayMode_private(IntPtr self, PlayMode value);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_GetPlayMode")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private PlayMode GameApplication_GetPlayMode(IntPtr self);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_UpdateDLCFeatures")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_UpdateDLCFeatures(IntPtr self);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_SetupDlcSearchPath_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_SetupDlcSearchPath_private(IntPtr self);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_SetFramerateLimit")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_SetFramerateLimit(IntPtr self, float value);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_GetFramerateLimit")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private float GameApplication_GetFramerateLimit(IntPtr self);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_SetWCPFramerateLimit")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_SetWCPFramerateLimit(IntPtr self, float value);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_GetFrameCounter")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private int GameApplication_GetFrameCounter(IntPtr self);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_AddGlueState")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_AddGlueState(IntPtr self, int state);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_RemoveGlueState")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_RemoveGlueState(IntPtr self, int state);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_SetSignalTask_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_SetSignalTask_private(IntPtr self, SignalTaskFunction callback);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_GetCurrentPlatform")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private IntPtr GameApplication_GetCurrentPlatform(IntPtr self);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_RemoveUnusedGlitchResources_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_RemoveUnusedGlitchResources_private(IntPtr self, uint flags);
		/// <summary>
		/// UpdateWorlds calls this only after GameApplication_CanConsumeNativeTasks answers true,
		/// and passes the frame time.
		/// </summary>
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_ConsumeNativeTasks")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		extern static private bool GameApplication_ConsumeNativeTasks(IntPtr self, double time);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_ConsumeNativeTasks0")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		extern static private bool GameApplication_ConsumeNativeTasks0(IntPtr self);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_CanConsumeNativeTasks")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		extern static private bool GameApplication_CanConsumeNativeTasks(IntPtr self);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_UpdateScreenCaptureGlobalParameter")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_UpdateScreenCaptureGlobalParameter(IntPtr self, IntPtr screenCaptureTextureHandle);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_GetPlatformId")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private PlatformId GameApplication_GetPlatformId(IntPtr self);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_PushRenderTarget")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_PushRenderTarget(IntPtr self, IntPtr renderTargetHandle);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_PopRenderTarget")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_PopRenderTarget(IntPtr self);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_SwapBuffers")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_SwapBuffers(IntPtr self);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_ClearBuffers")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_ClearBuffers(IntPtr self);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_GrabGraphicsContext")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_GrabGraphicsContext(IntPtr self);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_BeginRenderFrame")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_BeginRenderFrame(IntPtr self);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_LimitFramerate")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_LimitFramerate(IntPtr self, double beginFrameTime);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_DrainRealtimeTask")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_DrainRealtimeTask(IntPtr self);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_EndRenderFrame")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_EndRenderFrame(IntPtr self);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_PreUpdateManagers")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_PreUpdateManagers(IntPtr self, double secondsDt);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_UpdateManagers")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_UpdateManagers(IntPtr self, double secondsDt);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_ReleaseGraphicsContext")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_ReleaseGraphicsContext(IntPtr self);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_GetReachabilityStatus_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private int GameApplication_GetReachabilityStatus_private(IntPtr self);
		/// <summary>
		/// Set through the ActiveWorld property, which the World setter drives, so the engine's
		/// active world follows the managed one. It is given IntPtr.Zero when there is no world.
		/// </summary>
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_SetActiveWorld")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_SetActiveWorld(IntPtr self, IntPtr world);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_GetActiveWorld")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private IntPtr GameApplication_GetActiveWorld(IntPtr self);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_UpdateSceneStats")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private Profiler.SceneStats GameApplication_UpdateSceneStats(IntPtr self);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_SetDisableShaderInfoCache")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_SetDisableShaderInfoCache(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_SetScreenScale")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_SetScreenScale(IntPtr self, float value);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_GetAnimationStreamingCacheSizeKb")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private int GameApplication_GetAnimationStreamingCacheSizeKb(IntPtr self);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_SetAnimationStreamingCacheSizeKb")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_SetAnimationStreamingCacheSizeKb(IntPtr self, int cacheSize);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_CommitRenderWarmup_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_CommitRenderWarmup_private(IntPtr self);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_SetVsync")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_SetVsync(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_AddDefaultDLCFeatures")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_AddDefaultDLCFeatures(IntPtr self, string feature);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_HasActiveDLCFeature")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		extern static private bool GameApplication_HasActiveDLCFeature(IntPtr self, string feature);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_SetMinNumGlitchCPUThreads")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_SetMinNumGlitchCPUThreads(IntPtr self, int numThreads);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_SetRenderThreadEnabled")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_SetRenderThreadEnabled(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_GetRenderThreadEnabled")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		extern static private bool GameApplication_GetRenderThreadEnabled(IntPtr self);
		/// <summary>
		/// These two create and release the pool handle that the nested AutoReleasePool wraps
		/// around each frame.
		/// </summary>
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_CreateAutoReleasePool")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private IntPtr GameApplication_CreateAutoReleasePool();
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_ReleaseAutoReleasePool")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_ReleaseAutoReleasePool(IntPtr handle);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_SetRequestForceStoreAction")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_SetRequestForceStoreAction(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_GetRequestForceStoreAction")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		extern static private bool GameApplication_GetRequestForceStoreAction(IntPtr self);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_GetArguments")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_GetArguments();
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_GetUseDlc")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		extern static private bool GameApplication_GetUseDlc();
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_GetLogCategoryFilter")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private IntPtr GameApplication_GetLogCategoryFilter();
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_GetPropertyInt")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private int GameApplication_GetPropertyInt(string keyProperty, string nameProperty, int intDefault);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_SetPropertyInt")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_SetPropertyInt(string keyProperty, string nameProperty, int value);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_SetOnBuildFile_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private void GameApplication_SetOnBuildFile_private(OnBuildFile onBuildFile);
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GameApplication_GetRenderResolution")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		extern static private IntPtr GameApplication_GetRenderResolution(IntPtr self);

		/// <summary>
		/// Set by LoadGameDefinition to the GameDefinitionComponent found on the definition object.
		/// It stays null before that call, or when the definition has no such component, which is
		/// why Version reads it with ?.
		/// </summary>
		private GameDefinitionComponent defs;
		public GameDefinitionComponent Defs
		{ [MethodImpl(MethodImplOptions.NoInlining)] get { return defs; } }

		/// <summary>
		/// The root object built from the game definition template. It is parented under the
		/// definition world's root and is where Settings is looked up.
		/// </summary>
		private GameObject gameDefinition;
		public int Age
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string Alias
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string AndroidHDIDFV
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string AndroidUDID
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string AndroidUID
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string Anonymous
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string BundleId
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string ClientId
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string DlcSlot
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string DataCenter
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string Country
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public Culture Culture
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string Device
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string DeviceId
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string DeviceToken
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string ExpandedLanguageCode
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		private string facebook;
		public string Facebook
		{
			get { return facebook; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{ }
		}

		public string Firmware
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string Game
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		private string gameApi;
		public string GameApi
		{
			get { return gameApi; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{ }
		}

		private string gameCenter;
		public string GameCenter
		{
			get { return gameCenter; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{ }
		}

		public string GameCode
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		private string gameCircle;
		public string GameCircle
		{
			get { return gameCircle; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{ }
		}

		private string msn;
		public string Msn
		{
			get { return msn; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{ }
		}

		public string Gender
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string GGI
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string TalrolinInfo
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		private string glLive;
		public string GLLive
		{
			get { return glLive; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{ }
		}

		public string HelpshiftApiKey
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string HelpshiftDomainName
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string HelpshiftAppId
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string Idfa
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public bool IdfaOptout
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string Idfv
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public static string IgpVersion
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string InstallDate
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public bool JailBroken
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string LanguageCode
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public int LanguageIndex
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string MacAddress
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string OfflineLaunches
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string OperatingSystem
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string Operator
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string Pid
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string Revision
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string ServerClientId
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string ServerDlcSlot
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string Silo
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// The servers' time now (UTC), as the device's clock tells it.
		/// </summary>
		public DateTime ServerTime
		{ [MethodImpl(MethodImplOptions.NoInlining)] get { return DateTime.UtcNow; } }

		/// <summary>
		/// The game's version: the one of the game definition; null before it is loaded.
		/// </summary>
		public string Version
		{ [MethodImpl(MethodImplOptions.NoInlining)] get { return defs?.Version; } }

		private int launchCount;
		public int LaunchCount
		{
			get { return launchCount; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{ }
		}

		private DateTime launchDate;
		public DateTime LaunchDate
		{
			get { return launchDate; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{ }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveUnusedGlitchResources(GlitchRemoveUnusedFilter filter)
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CommitRenderWarmup()
		{ }

		public int SkipRenderFrames
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{ }
		}

		private readonly GameSynchronizationContext renderContext;
		public GameSynchronizationContext RenderContext
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		private RenderThreadMode currentRenderThreadMode;
		private RenderThreadMode renderThreadMode;
		private RenderThread renderThread;
		private ManualResetEventSlim renderSignal;
		public RenderThreadMode RenderThreadMode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{ }
		}

		private ManualResetEventSlim updateSignal;
		public ManualResetEventSlim UpdateSignal
		{
			get { return updateSignal; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{ }
		}

		private AutoReleasePool autoReleasePool;
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StartRenderThread()
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StopRenderThread()
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyRenderThreadMode()
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Render(double frameTime)
		{ }

		/// <summary>
		/// Assigned first in the constructor and cleared in Dispose2 only when it still points at
		/// the object being disposed. Every static callback wrapper and FindDataFile read it, so
		/// they go quiet once it is null.
		/// </summary>
		private static GameApplication instance;
		public static GameApplication Instance
		{
			get { return instance; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{ instance = value; }
		}

		/// <summary>
		/// The active world. It is also the one whose play mode is sent to native, and the one
		/// GetInstancesList and PvsManager read.
		/// </summary>
		private World world;
		/// <summary>
		/// The active world: the one native renders and plays.
		/// </summary>
		public World World
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return world; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				world = value;
				// Self is an explicit interface member, so the world is cast to INativeReference
				// to read its native handle. A null world becomes IntPtr.Zero, so native is told
				// there is no active world.
				ActiveWorld = value != null ? ((INativeReference)value).Self : IntPtr.Zero;
			}
		}

		/// <summary>
		/// The visibility manager of the active world.
		/// </summary>
		public PvsManager PvsManager
		{
			// Null when no world is active, so callers must check before use.
			get { return world != null ? world.VisibilityManager : null; }
		}

		/// <summary>
		/// Built by LoadGameDefinition and kept out of Worlds. UpdateWorlds therefore updates it
		/// through this field before the other worlds, and Dispose2 disposes it after them.
		/// </summary>
		private World gameDefinitionWorld;
		public World GameDefinitionWorld
		{
			get { return gameDefinitionWorld; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{ gameDefinitionWorld = value; }
		}

		/// <summary>
		/// Enabled in the constructor and drained once per frame by context.ExecuteItems in
		/// UpdateWorlds. Work posted to it therefore runs on the frame thread at the start of the
		/// next frame, and Dispose2 disposes it before the native handle goes.
		/// </summary>
		private readonly GameSynchronizationContext context;
		public GameSynchronizationContext Context
		{ [MethodImpl(MethodImplOptions.NoInlining)] get { return context; } }

		/// <summary>
		/// The constructor hooks ItemAdded and ItemRemoved on this list, and those handlers keep
		/// the active world and the play-mode subscriptions in step with it. Adding or removing
		/// worlds through this list is what keeps them consistent.
		/// </summary>
		public ObservableList<World> Worlds;

		public GameObject GameDefinition
		{
			get { return gameDefinition; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{ gameDefinition = value; }
		}

		/// <summary>
		/// Looked up by name under the game definition in LoadGameDefinition. It stays null if the
		/// definition has no "Settings" child, and UpdateFramerateLimit allows for that.
		/// </summary>
		private GameObject settings;
		/// <summary>
		/// The "Settings" object of the game definition, holding the settings components.
		/// </summary>
		public GameObject Settings
		{ [MethodImpl(MethodImplOptions.NoInlining)] get { return settings; } }

		/// <summary>
		/// Set once in the constructor to AppContext.BaseDirectory, the folder the application's
		/// assemblies were loaded from. The first data path is built under it.
		/// </summary>
		private string rootPath;
		public string RootPath
		{
			get { return rootPath; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{ rootPath = value; }
		}

		/// <summary>
		/// The first data path: the "Data" folder under the root.
		/// </summary>
		public string DataPath
		{ [MethodImpl(MethodImplOptions.NoInlining)] get { return dataPathInfos[0].DataPath; } }

		private string rootPathLeaf;
		public string RootPathLeaf
		{
			get { return rootPathLeaf; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{ }
		}

		private bool dlcReady;
		public bool DlcReady
		{
			get { return dlcReady; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{ }
		}

		public bool HasVerboseLogs
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// The thread that ran the constructor. It is recorded so other code can tell whether it is
		/// running on the application's thread.
		/// </summary>
		private readonly Thread gameApplicationThread;
		public Thread GameApplicationThread
		{ [MethodImpl(MethodImplOptions.NoInlining)] get { return gameApplicationThread; } }

		/// <summary>
		/// Written out in full because both System.Threading and Ixtarex.Util are imported, which
		/// would make a bare ThreadPool ambiguous. Being static, the pool is shared by every
		/// GameApplication instance.
		/// </summary>
		private static Ixtarex.Util.ThreadPool loadingThreadPool;
		internal static Ixtarex.Util.ThreadPool LoadingThreadPool
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		private bool templateInitialized;
		/// <summary>
		/// The order is the search order: FindDataFile returns the first path that holds the file,
		/// and DataPath is always entry 0. The constructor puts exactly one entry here, so indexing
		/// 0 holds unless the list is emptied.
		/// </summary>
		private List<DataPathInfo> dataPathInfos;
		public List<DataPathInfo> DataPathInfos
		{
			get { return dataPathInfos; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{ dataPathInfos = value; }
		}

		/// <summary>
		/// A lazy projection of dataPathInfos. The constructor joins it with ';' to give native one
		/// string, for example "&lt;root&gt;/Data" when only the default path is present.
		/// </summary>
		public IEnumerable<string> DataPaths
		{ [MethodImpl(MethodImplOptions.NoInlining)] get { return dataPathInfos.Select(info => info.DataPath); } }

		/// <summary>
		/// The file of that name (or relative path) in the first data path that holds it, as a
		/// full path; an existing absolute path is given back; null when no data path has it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string FindDataFile(string name)
		{
			// An empty or null name gives null at once, so no data path is searched.
			if (string.IsNullOrEmpty(name))
				return null;
			// A rooted path skips the data paths entirely and is only checked for existence. This
			// also matters because Path.Combine would return a rooted second argument unchanged.
			if (Path.IsPathRooted(name))
				return File.Exists(name) ? name : null;
			// The search needs the live application's data paths, so before the first construction
			// or after disposal every relative name gives null.
			if (instance == null)
				return null;
			// Each data path is tried in order. For example, the name "GameDefinition.template"
			// with paths ["<root>/Data"] checks "<root>/Data/GameDefinition.template" and returns
			// that full path if the file exists.
			return instance.DataPaths.Select(path => Path.Combine(path, name)).FirstOrDefault(File.Exists);
		}

		private Arguments args;
		public Arguments Args
		{
			get { return args; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{ args = value; }
		}

		public string GameName
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string GameProfileSelector
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Backing delegate of WorldAdded. It is raised by Worlds_ItemAdded after the new world has
		/// already been made active.
		/// </summary>
		private ItemEventHandler<World> worldAdded;
		public event ItemEventHandler<World> WorldAdded
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{ worldAdded += value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{ worldAdded -= value; }
		}

		private ItemEventHandler<World> worldRemoved;
		public event ItemEventHandler<World> WorldRemoved
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{ worldRemoved += value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{ worldRemoved -= value; }
		}

		/// <summary>
		/// Safe to call when no application exists or one was already disposed: a null instance
		/// does nothing, and Dispose2 returns early on a second call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Destroy()
		{
			// The application and its worlds go; the process may build a new one afterwards.
			if (instance != null)
				instance.Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GameApplication_Disposing()
		{ }

		/// <summary>
		/// The attribute marks a static method that native code calls through a delegate, which
		/// ahead-of-time compiled builds such as iOS need. The method is static because native
		/// holds no object to call it on.
		/// </summary>
		[MonoTouch.MonoPInvokeCallback(typeof(Logger.LogFunction))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void NativeLog(Logger.LogLevel logLevel, string category, string log)
		{
			// The engine's messages go to the same log as the managed ones, at their level.
			switch (logLevel)
			{
				case Logger.LogLevel.Fatal:
					Log.Fatal(log, category);
					break;
				case Logger.LogLevel.Error:
					Log.Error(log, category);
					break;
				case Logger.LogLevel.Warning:
					Log.Warning(log, category);
					break;
				case Logger.LogLevel.Info:
					Log.Info(log, category);
					break;
				// Any level not matched above, Debug included, is written at debug level.
				default:
					Log.Debug(log, category);
					break;
			}
		}

		/// <summary>
		/// Static so the delegate handed to Logger.SetLogFunction is never collected while native
		/// code still holds a pointer to it.
		/// </summary>
		private static Logger.LogFunction NativeLogDelegate;
		private bool hasVerboseLogs;

		private string crashesLogDir;
		/// <summary>
		/// Must run before InitTemplates, which walks ComponentAssemblies.GameAssembliesInfo to
		/// register a type resolver for each game assembly.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitGameAssemblies(string configFile)
		{
			Log.Info("GameApplication: loading the game assemblies");
			ComponentAssemblies.InitGameAssemblies(configFile);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitAndroidTemplates()
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitTemplates()
		{
			// Template type names resolve in the engine's namespace, then in each game assembly's;
			// game objects and components are read and written by their own converters.
			Log.Info("GameApplication: registering the template types and converters");
			// The engine's own assembly and namespace are registered before any game assembly's.
			TemplateActivator.AddTypeResolver(new DefaultTemplateTypeResolver(typeof(GameApplication).Assembly, typeof(GameApplication).Namespace));
			// Called before the loop reads GameAssembliesInfo, so the loop registers resolvers for
			// the assemblies as they stand after the reload.
			ComponentAssemblies.ReloadGameAssembly();
			foreach (var info in ComponentAssemblies.GameAssembliesInfo)
				TemplateActivator.AddTypeResolver(new DefaultTemplateTypeResolver(info.Assembly, info.DefaultNamespace));
			TemplateActivator.AddConverter(new ComponentConverter());
			TemplateActivator.AddConverter(new GameObjectConverter());
			// The Collada scene reader registers itself for its file ending.
			RuntimeHelpers.RunClassConstructor(typeof(ColladaTemplateReader).TypeHandle);
			// Set only after every resolver and converter is registered, so it stays false if any
			// step above throws.
			templateInitialized = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetupDlcSearchPath()
		{ }

		private bool startedInHeadless;
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GameApplication_DataChanged(object sender, DataChangedEventArgs e)
		{ }

		/// <summary>
		/// The application of the process, on the native engine: the data paths are the "Data"
		/// folder under the root, the native application is built with the frame callback, and
		/// the game assemblies and templates are set up.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GameApplication(Arguments arguments)
		{
			Log.Info("GameApplication: constructing");
			// Set before any other step, so the static callbacks and FindDataFile find this object
			// even while native construction is still running.
			Instance = this;
			Args = arguments;
			gameApplicationThread = Thread.CurrentThread;
			context = new GameSynchronizationContext();
			// Enabled here so work can be posted before the first frame; that work runs when
			// UpdateWorlds first drains the context.
			context.Enabled = true;

			RootPath = AppContext.BaseDirectory;
			// The single default data path is "<root>/Data", with its file watcher turned off by
			// the second argument.
			DataPathInfos = new List<DataPathInfo> { new DataPathInfo(Path.Combine(RootPath, "Data"), false) };

			Worlds = new ObservableList<World>();
			// Hooked before native construction and before any world can be built, so the first
			// WorldConstructed already makes that world active.
			Worlds.ItemAdded += Worlds_ItemAdded;
			Worlds.ItemRemoved += Worlds_ItemRemoved;

			// Must come before ConstructNative: the static delegate fields are null until this
			// runs, and null callbacks would otherwise be handed to native.
			InitializeCallbacks();
			// ConstructNative is virtual, so a subclass override runs here, before the subclass's
			// own constructor body. Its base version stores the native handle through InitSelf.
			ConstructNative(_UpdateWorldsDelegate, _AppMinimizedDelegate, _OnAppResumedDelegate, _OnAppFocusLostDelegate, _OnAppFocusGainedDelegate,
				RootPath, string.Join(";", DataPaths), arguments.Features, arguments.UseDlc);
			// Needs self, so it can only come after ConstructNative has stored the handle.
			SetSignalTask_private(_SignalTaskDelegate);

			// Assemblies load before templates, because InitTemplates reads the loaded game
			// assemblies.
			InitGameAssemblies(arguments.GameAssembliesFile);
			InitTemplates();
		}

		/// <summary>
		/// One frame, called by the native main loop: the native tasks, the work posted to the
		/// application, then every world's update between the native managers', then the render
		/// (not on a null driver). False once the application is gone.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool UpdateWorlds(double frameTime, double dt)
		{
			// After Dispose2 has run, the frame does nothing and false goes back to native through
			// _UpdateWorlds.
			if (disposed)
				return false;

			// One pool covers the whole frame and is released when the using block ends, on this
			// same thread, as the pool's Dispose requires.
			using (new AutoReleasePool())
			{
				if (GameApplication_CanConsumeNativeTasks(self))
					GameApplication_ConsumeNativeTasks(self, frameTime);
				// Runs the work posted to the application's context, on this thread, before any
				// world updates, so that work is seen by this frame's updates.
				context.ExecuteItems();

				// The order per frame is: native pre-update managers, the definition world, every
				// world, then the native managers.
				PreUpdateManagers(dt);
				// The game's definition lives for the whole run: its components get their frames too.
				GameDefinitionWorld?.Update(dt);
				// ToArray takes a snapshot, so a world built or destroyed during an update can
				// change Worlds through WorldConstructed or WorldDestroyed without breaking this
				// loop. A world added mid-frame gets its first update on the next frame.
				foreach (World world in Worlds.ToArray())
					world.Update(dt);
				UpdateManagers(dt);

				// Kept for RenderUpdateInternal, which renders from another call with the last
				// frame time stored here.
				totalTime = frameTime;
				time = dt;
				// IsNullDriver asks native every frame; with no graphics device only the update
				// half of the frame runs.
				if (!IsNullDriver)
					Render(frameTime);
			}
			return true;
		}

		[MonoTouch.MonoPInvokeCallback(typeof(UpdateWorldsFunction))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool _UpdateWorlds(double frameTime, double dt)
		{
			// With no live application the frame is reported as not run, which native sees as
			// false.
			return instance != null && instance.UpdateWorlds(frameTime, dt);
		}

		/// <summary>
		/// True when the native engine draws nothing (no graphics device): the render is skipped.
		/// </summary>
		public bool IsNullDriver
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return GameApplication_IsNullDriver(self); }
		}

		/// <summary>
		/// Static, like the other callback fields, so native's pointer to it stays valid for as
		/// long as the process runs.
		/// </summary>
		private static UpdateWorldsFunction _UpdateWorldsDelegate;

		/// <summary>
		/// The game definition read when the arguments name no setup file.
		/// </summary>
		public const string DefaultGameDefinitionFile = "GameDefinition.template";

		/// <summary>
		/// The name of the object the sound manager keeps its emitters under.
		/// </summary>
		public const string SOUND_DEFAULT_ROOT_EMITTER_NAME = "SoundEmitters";

		/// <summary>
		/// One frame of the render thread: the render of the last frame's time.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void RenderUpdateInternal(RenderThread renderThread)
		{
			// Uses the frame time stored by the latest UpdateWorlds, or 0 before the first frame
			// has run.
			Render(totalTime);
		}

		/// <summary>
		/// The paths of the active world's objects that hold a component of the type named.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<string> GetInstancesList(string type)
		{
			// With no active world the result is empty, never null.
			if (world == null)
				return Enumerable.Empty<string>();
			// Matches on the component's short type name, exactly, so a subclass with another name
			// does not match and a namespace in the argument never matches. Components not
			// attached to a game object are skipped.
			return world.Components.Where(component => component.GetType().Name == type && component.GameObject != null)
				.Select(component => component.GameObject.Path).Distinct().ToArray();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetDataPath()
		{
			// The same value as DataPath, the first entry of the data paths.
			return DataPath;
		}
		/// <summary>
		/// Written by UpdateWorlds after the managers update: totalTime is the latest frame time
		/// and time the latest delta.
		/// </summary>
		private double totalTime = 0;
		private double time = 0;
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{ }

		public bool EnableCrashesLog
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{ }
		}

		private string CrashesLogDir
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{ }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void World_PlayModeChanged(object sender, PlayModeChangedEventArgs e)
		{
			// Only the active world's play mode is sent to native; play-mode changes of other
			// worlds are ignored here.
			if (sender == world)
				SetPlayMode_private(e.PlayMode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateFramerateLimit()
		{
			// The limit of the game settings: the headless one without a display.
			var gameSettings = settings?.FindComponent(component => component is GameSettingsComponent) as GameSettingsComponent;
			if (gameSettings != null)
				FramerateLimit = (args.Headless || IsNullDriver) ? gameSettings.HeadlessFramerateLimit : gameSettings.FramerateLimit;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Worlds_ItemAdded(IndexedListItemArgs<World> e)
		{
			// A world added becomes the active one.
			e.Item.PlayModeChanged += World_PlayModeChanged;
			World = e.Item;
			// WorldAdded handlers run after the new world is already active, so reading World
			// inside them gives the added world.
			worldAdded?.Invoke(this, new ItemEventArgs<World>(e.Item));
		}

		/// <summary>
		/// A world joins the application's worlds once it is constructed; one made for a process
		/// source (a scheduler's own) stays out of them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WorldConstructed(World world)
		{
			// A world with a process source is left out of Worlds, so it is neither updated by
			// UpdateWorlds nor made active.
			if (world.ProcessSource == null)
				Worlds.Add(world);
		}

		/// <summary>
		/// A world that is destroyed leaves the application's worlds.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WorldDestroyed(World world)
		{
			Worlds.Remove(world);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Worlds_ItemRemoved(IndexedListItemArgs<World> e)
		{
			// Unsubscribed first, so a removed world can no longer change native's play mode.
			e.Item.PlayModeChanged -= World_PlayModeChanged;
			if (world == e.Item)
				World = Worlds.LastOrDefault();
			// WorldRemoved handlers run after the active world has already been replaced.
			worldRemoved?.Invoke(this, new ItemEventArgs<World>(e.Item));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LoadGameDefinition()
		{
			// The definition is a game object template in the data paths (the setup file of the
			// arguments, else GameDefinition.template), made in a world of its own, which then plays:
			// its components start and get their frames as those of any world do. It is known as the
			// definition before it joins that world, where its components are created and may look up
			// the definition.
			string file = FindDataFile(args.SetupFile ?? DefaultGameDefinitionFile);
			if (file == null)
				throw new FileNotFoundException("Game definition not found in the data paths: " + (args.SetupFile ?? DefaultGameDefinitionFile));
			Log.Info("GameApplication: loading the game definition " + file);

			// The third argument passes the server flag from the arguments to the world.
			GameDefinitionWorld = new World(true, false, args.Server);
			// Made, it joined the application's worlds as every world does; it is the application's
			// own, updated before them, and leaves them.
			Worlds.Remove(GameDefinitionWorld);
			// The stream is closed as soon as the template has been read and instantiated.
			using (Stream stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
				GameDefinition = GameDefinitionWorld.Instantiate(World.ReadTemplate(stream, file), null);
			// Parented under the definition world's root, so it is updated and disposed with that
			// world.
			GameDefinition.Parent = GameDefinitionWorld.Root;
			defs = GameDefinition.FindComponent(component => component is GameDefinitionComponent) as GameDefinitionComponent;
			settings = GameDefinition.Find("Settings");
			// Comes after settings is found, since the limit is read from a component under
			// Settings, and it writes the limit to native through self.
			UpdateFramerateLimit();
			// Set last, once defs, settings and the framerate limit are in place, so components
			// that start on play see a complete definition.
			GameDefinitionWorld.PlayMode = PlayMode.Play;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SaveGameDefinition()
		{ }

		private DataChangedDelegate dataChangedHandler;
		private event DataChangedDelegate dataChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{ }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{ }
		}

		/// <summary>
		/// Values kept by key for the whole run of the application, whatever world is loaded.
		/// </summary>
		public Dictionary<string, object> Data { get; } = new Dictionary<string, object>();

		public event DataChangedDelegate DataChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{ }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{ }
		}

		private bool? supportsDataChanged;
		private List<string> fileChangesToIgnore;
		public bool SupportsDataChanged
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnDataChanged(string filePath)
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void IgnoreFileChangeOnce(string filePath)
		{ }

		/// <summary>
		/// Unmounts the patch zip from the save location.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemovePatch(string relativePath)
		{
			// The path is taken relative to the save location.
			TalrolinStream_private.RemoveZipSearchPath(relativePath, TalrolinStream_private.LocationType.Save);
		}

		/// <summary>
		/// A data file changed: the engine reloads what it read from it. DataChanged is not raised
		/// again here, as TalrolinStream's DataChanged handler calls this.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void FileChanged(string path)
		{
			// Only textures are told of the change here; other data read from the file is left as
			// it is.
			Texture.OnDataChanged(path);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void OnBeginPostProcess(World world)
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void OnEndPostProcess(World world)
		{ }

		private PostProcessManager currentPostProcessManager;
		private Dictionary<IntPtr, PostProcessManager> postProcessManagers;
		public bool Interrupted
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{ }
		}

		private volatile bool interrupted;
		private bool suspendUpdateInBackground;
		public bool Focused
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{ }
		}

		public volatile bool focused;
		private Action appMinimized;
		public event Action AppMinimized
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{ appMinimized += value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{ appMinimized -= value; }
		}

		/// <summary>
		/// Static so the minimize callback stays alive while native holds it.
		/// </summary>
		private static AppMinimizedFunction _AppMinimizedDelegate;
		[MonoTouch.MonoPInvokeCallback(typeof(AppMinimizedFunction))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void _OnAppMinimized()
		{
			// A callback that arrives with no live application is dropped.
			instance?.OnAppMinimized();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAppMinimized()
		{
			appMinimized?.Invoke();
		}

		private Action appResumed;
		public event Action AppResumed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{ appResumed += value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{ appResumed -= value; }
		}

		private static AppResumedFunction _OnAppResumedDelegate;
		[MonoTouch.MonoPInvokeCallback(typeof(AppResumedFunction))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void _OnAppResumed()
		{
			instance?.OnAppResumed();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAppResumed()
		{
			appResumed?.Invoke();
			// A resume that finds no level to go on with has failed.
			if (World == null || World.CurrentLevelPath == null)
				OnResumeFailure?.Invoke();
		}

		/// <summary>
		/// Runs when the application resumes without a level to go on with (the state it was
		/// left in is gone).
		/// </summary>
		public Action OnResumeFailure { get; set; }

		private Action appFocusLost;
		public event Action AppFocusLost
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{ appFocusLost += value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{ appFocusLost -= value; }
		}

		private static AppFocusLostFunction _OnAppFocusLostDelegate;
		[MonoTouch.MonoPInvokeCallback(typeof(AppFocusLostFunction))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void _OnAppFocusLost()
		{
			instance?.OnAppFocusLost();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAppFocusLost()
		{
			appFocusLost?.Invoke();
		}

		private Action appFocusGained;
		public event Action AppFocusGained
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{ appFocusGained += value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{ appFocusGained -= value; }
		}

		private static AppFocusGainedFunction _OnAppFocusGainedDelegate;
		[MonoTouch.MonoPInvokeCallback(typeof(AppFocusGainedFunction))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void _OnAppFocusGained()
		{
			instance?.OnAppFocusGained();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnAppFocusGained()
		{
			appFocusGained?.Invoke();
		}

		private Action nativeTaskAddedHandler;
		private event Action nativeTaskAdded
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{ }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{ }
		}

		/// <summary>
		/// Handlers are kept directly in nativeTaskAddedHandler and invoked by SignalTask.
		/// </summary>
		public event Action NativeTaskAdded
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{ nativeTaskAddedHandler += value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{ nativeTaskAddedHandler -= value; }
		}

		private static SignalTaskFunction _SignalTaskDelegate;
		[MonoTouch.MonoPInvokeCallback(typeof(SignalTaskFunction))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void _SignalTask()
		{
			// Native's signal that a task was added; it is dropped when no application is live.
			instance?.SignalTask();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SignalTask()
		{
			// Handlers run on whatever thread native signals from; nothing here moves them onto
			// the application's context.
			nativeTaskAddedHandler?.Invoke();
		}

		private bool autoMake;
		public bool AutoMake
		{
			get { return autoMake; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{ }
		}

		private DownloadableContent downloadableContent;
		public DownloadableContent DownloadableContent
		{
			get { return downloadableContent; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{ downloadableContent = value; }
		}

		/// <summary>
		/// Downloads a file from the downloadable content's assets address to its path and adds it
		/// to the files the game reads; false when it could not be had.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool DownloadFile(string path)
		{
			// The same path is used twice: appended to FileSystemDLC.AssetsAddress to form the
			// request, and as the local file to write. For example, path "packs/a.pak" is fetched
			// from AssetsAddress + "packs/a.pak" and written to "packs/a.pak", relative to the
			// current directory.
			try
			{
				// The download blocks this thread until it is complete, and a new HttpClient is
				// made and disposed for each call.
				using (var http = new System.Net.Http.HttpClient())
					System.IO.File.WriteAllBytes(path, http.GetByteArrayAsync(FileSystemDLC.AssetsAddress + path).GetAwaiter().GetResult());
			}
			catch (Exception e)
			{
				// Any failure, whether in the request or the write, is logged and gives false
				// without adding the file.
				Log.Warning("DLC: download of " + path + " failed: " + e.Message);
				return false;
			}
			// Reached only after the bytes are on disk, so the file system never lists a file that
			// failed to download.
			FileSystemDLC.AddFile(path);
			return true;
		}

		private PackManager packManager;
		public PackManager PackManager
		{
			get { return packManager; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{ packManager = value; }
		}

		protected static OnBuildFile OnBuildFileDelegate;
		[TemplateIgnore(true)]
		private IntPtr self;
		[TemplateIgnore(true)]
		IntPtr INativeReference.Self
		{ [MethodImpl(MethodImplOptions.NoInlining)] get { return self; } }

		/// <summary>
		/// Backing delegate of Disposing, invoked first in Dispose2, while every world is still
		/// alive.
		/// </summary>
		private Action disposing;
		protected event Action Disposing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{ disposing += value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{ disposing -= value; }
		}

		/// <summary>
		/// Hands the application the release of an object: the action runs as the application is
		/// disposed.
		/// </summary>
		public void IoC(Action release)
		{
			// Release actions run in the order they were added. If one throws, the rest are
			// skipped and Dispose2 stops there, with disposed already set to true.
			Disposing += release;
		}

		private bool autoDestroy;
		/// <summary>
		/// When autoDestroy is false, the handle is never destroyed by this object, neither when
		/// replaced nor on dispose.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			// A zero handle is refused, and an earlier native object is released first.
			if (_self == IntPtr.Zero)
				throw new ArgumentException("self");
			// The previous handle is destroyed only if the earlier call allowed it; the flag is
			// updated afterwards for the new handle.
			if (self != IntPtr.Zero && this.autoDestroy)
				CloseHandle();
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			GameApplication_Destruct(self);
			// Zeroed right away so the checks in InitSelf and Dispose2 never destruct the same
			// handle twice.
			self = IntPtr.Zero;
		}

		private bool disposed;
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			// The interface call and the public method share one path, so both are guarded by the
			// same disposed flag.
			Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			Dispose2(true);
			GC.SuppressFinalize(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
			// The worlds go last-added first (each the running one while its objects stop), then
			// the game definition, then the native application; Instance is cleared.
			if (disposed)
				return;
			// Set before any teardown, so a re-entrant or repeated call returns at once and
			// UpdateWorlds stops running frames from this point.
			disposed = true;
			Log.Info("GameApplication: disposing the worlds");
			// Release actions registered through IoC run before any world is disposed.
			this.disposing?.Invoke();
			// The array is a snapshot in reverse order, so removing from Worlds inside the loop is
			// allowed. With [A, B, C], C goes first, then B, then A, and each removal makes the
			// next one active through Worlds_ItemRemoved.
			foreach (World w in Worlds.Reverse().ToArray())
			{
				w.Dispose();
				Worlds.Remove(w);
			}
			// The definition world is not in Worlds, so it is disposed here, after every other
			// world.
			if (gameDefinitionWorld != null)
				gameDefinitionWorld.Dispose();
			// The context is disposed before the native handle is released.
			context.Dispose();
			if (self != IntPtr.Zero && autoDestroy)
				CloseHandle();
			// Cleared only when it still points here, so disposing an older application does not
			// remove a newer one from Instance.
			if (instance == this)
				Instance = null;
			Log.Info("GameApplication: disposed");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetDenormalFlushToZero()
		{
			// A static call that needs no handle, so the static constructor can make it before any
			// instance exists.
			GameApplication_SetDenormalFlushToZero();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative(UpdateWorldsFunction Update, AppMinimizedFunction appMinimizedFunction, AppResumedFunction appResumedFunction, AppFocusLostFunction appFocusLostFunction, AppFocusGainedFunction appFocusGainedFunction, string rootPath, string dataPaths,  string features, [MarshalAs(UnmanagedType.U1)] bool useDlc)
		{
			// A zero handle from native makes InitSelf throw, so construction fails instead of
			// keeping a dead handle. The default autoDestroy true means Dispose2 destroys it.
			InitSelf(GameApplication_Construct(Update, appMinimizedFunction, appResumedFunction, appFocusLostFunction, appFocusGainedFunction, rootPath, dataPaths, features, useDlc));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Initialize(string splashscreenFileName, string splashWideScreenFileName)
		{
			Log.Info("GameApplication: initializing the native application");
			// Must be called after construction, since it needs self. The native application is
			// initialized with the two splash-screen file names.
			GameApplication_Initialize(self, splashscreenFileName, splashWideScreenFileName);
			// Logged after native initialization, when the driver answer can be read.
			Log.Info("GameApplication: null driver " + IsNullDriver);
			// Started with DLC: the downloadable content (its file lists are kept in the working
			// folder; it sets where the files come from) and the manager of its packs.
			if (Args.UseDlc)
			{
				// Built only when the arguments ask for DLC; otherwise DownloadableContent and
				// PackManager stay null.
				DownloadableContent = new DownloadableContent(Args.ListFileOpen);
				PackManager = new PackManager();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetUseObfuscatedFileSystem([MarshalAs(UnmanagedType.U1)] bool useObfuscated)
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetPlayMode_private(PlayMode value)
		{
			// Forwards the play mode to the native application through self.
			GameApplication_SetPlayMode_private(self, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateDLCFeatures()
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetupDlcSearchPath_private()
		{ }

		/// <summary>
		/// Reads and writes the native limit directly; UpdateFramerateLimit sets it from the game
		/// settings.
		/// </summary>
		public float FramerateLimit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{ return GameApplication_GetFramerateLimit(self); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{ GameApplication_SetFramerateLimit(self, value); }
		}

		public float WCPFramerateLimit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{ }
		}

		/// <summary>
		/// Read from native on every access; nothing is cached here.
		/// </summary>
		public int FrameCounter
		{ [MethodImpl(MethodImplOptions.NoInlining)] get { return GameApplication_GetFrameCounter(self); } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddGlueState(int state)
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveGlueState(int state)
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetSignalTask_private(SignalTaskFunction callback)
		{
			// Registered right after native construction by the constructor, with the static
			// _SignalTaskDelegate that InitializeCallbacks filled.
			GameApplication_SetSignalTask_private(self, callback);
		}

		public PlatformId PlatformId
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string CurrentPlatform
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void RemoveUnusedGlitchResources_private(uint flags)
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateScreenCaptureGlobalParameter(IntPtr screenCaptureTextureHandle)
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PushRenderTarget(IntPtr renderTargetHandle)
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PopRenderTarget()
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SwapBuffers()
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearBuffers()
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GrabGraphicsContext()
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BeginRenderFrame()
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LimitFramerate(double beginFrameTime)
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DrainRealtimeTask()
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EndRenderFrame()
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PreUpdateManagers(double secondsDt)
		{
			// Called at the start of each frame's world updates, before the definition world.
			GameApplication_PreUpdateManagers(self, secondsDt);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateManagers(double secondsDt)
		{
			// Called after every world has been updated in the frame.
			GameApplication_UpdateManagers(self, secondsDt);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReleaseGraphicsContext()
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetDisableShaderInfoCache([MarshalAs(UnmanagedType.U1)] bool value)
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetScreenScale(float value)
		{ }

		public int AnimationStreamingCacheSizeKb
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{ }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void CommitRenderWarmup_private()
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetVsync([MarshalAs(UnmanagedType.U1)] bool value)
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddDefaultDLCFeatures(string feature)
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetMinNumGlitchCPUThreads(int numThreads)
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ReleaseAutoReleasePool(IntPtr handle)
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void GetArguments()
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetPropertyInt(string keyProperty, string nameProperty, int value)
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetOnBuildFile_private(OnBuildFile onBuildFile)
		{ }

		public string RenderResolution
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public static string LogCategoryFilter
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public static bool UseDlc
		{ [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// True when the application runs on iOS, as the device's platform tells.
		/// </summary>
		public static bool iOS
		{ [MethodImpl(MethodImplOptions.NoInlining)] get { return PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.iOS; } }

		/// <summary>
		/// The game's server: the services' environment switcher the application was started
		/// with, so the application must already exist when it is read.
		/// </summary>
		public static string s_GAME_SERVER_URL
		{ [MethodImpl(MethodImplOptions.NoInlining)] get { return Instance.Args.EnvironmentSwitcherUrl; } }

		public string DownloadProgress
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{ }
		}

		public bool RequestForceStoreAction
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{ }
		}

		public bool RenderThreadEnabled
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{ }
		}

		public IntPtr ActiveWorld
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{ GameApplication_SetActiveWorld(self, value); }
		}

		/// <summary>
		/// Runs once per process, before the class is first used, so denormal flushing and the log
		/// hookup are in place before any native application is constructed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static GameApplication()
		{
			// Process-wide: denormals flush to zero and the engine's log goes to Log.
			SetDenormalFlushToZero();
			NativeLogDelegate = NativeLog;
			// Engine messages from then on go through NativeLog to Log, for every GameApplication
			// in the process.
			Logger.SetLogFunction(NativeLogDelegate);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeCallbacks()
		{
			// Static fields keep the delegates alive while native code holds their pointers.
			_UpdateWorldsDelegate = _UpdateWorlds;
			_AppMinimizedDelegate = _OnAppMinimized;
			_OnAppResumedDelegate = _OnAppResumed;
			_OnAppFocusLostDelegate = _OnAppFocusLost;
			_OnAppFocusGainedDelegate = _OnAppFocusGained;
			// Each assignment overwrites the static field, so a new application points the
			// callbacks at fresh delegates that still route through instance.
			_SignalTaskDelegate = _SignalTask;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReleaseCallbacks()
		{ }

		/// <summary>
		/// Pairs native pool creation and release around a block through using, and records which
		/// thread created the pool.
		/// </summary>
		private class AutoReleasePool : IDisposable
		{
			private IntPtr Handle;
			private int ThreadId;
			[MethodImpl(MethodImplOptions.NoInlining)]
			public AutoReleasePool()
			{
				Handle = GameApplication_CreateAutoReleasePool();
				ThreadId = Thread.CurrentThread.ManagedThreadId;
			}

			/// <summary>
			/// Released on the thread that created it.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Dispose()
			{
				// Disposing on another thread releases nothing, and the handle is left as it is.
				if (ThreadId == Thread.CurrentThread.ManagedThreadId)
					GameApplication_ReleaseAutoReleasePool(Handle);
			}
		}
		/// <summary>
		/// Plain public fields that keep their C# defaults unless set; the int? ones stay null when
		/// not given. The constructor reads Features, UseDlc and GameAssembliesFile, and
		/// LoadGameDefinition reads SetupFile and Server. UpdateFramerateLimit reads Headless,
		/// Initialize reads UseDlc and ListFileOpen, and s_GAME_SERVER_URL reads
		/// EnvironmentSwitcherUrl.
		/// </summary>
		public class Arguments
		{
			public string Level;
			public string ReplayFile;
			public string Credential;
			public string Password;
			public string DeviceId;
			public string SuperCredential;
			public string SuperPassword;
			public string ClientId;
			public string DataCenter;
			public string SetupFile;
			public string BotHostName;
			public string InvalidRPCCommand;
			public string LogCategoryFilter;
			public string DisabledCategoryLogLevel;
			public bool LogElkEnabled;
			public bool LogElkToFile;
			public string GameAssembliesFile;
			public bool Server;
			public string Slot;
			public string Revision;
			public string ServerType;
			public bool Headless;
			public bool Watchdog;
			public bool AutoMake;
			public bool ListFileOpen;
			public string ClientMode;
			public string GSClientMode;
			public ClientComponent.AnubisCommand AnubisCommand;
			public ClientComponent.ServerLocation ServerLocation;
			public bool Tunneling;
			public string RemoteIp;
			public string GSRemoteIp;
			public bool AutomatedTests;
			public int? AutomatedTestsPort;
			public bool MemoryMonitor;
			public bool AllowP2P;
			public bool DisableLogFileMemberLine;
			public string EnvironmentSwitcherUrl;
			public Ixtarex.OnlinePlatform.Federation.Protocol DefaultProtocol;
			public bool IgnoreDlcUpdate;
			public bool UseDlc;
			public int? Port;
			public int? GSPort;
			public string Automatcher;
			public string UnixDomainSocketPath;
			public bool Offline;
			public bool DemoMode;
			public string[] Args;
			public bool StartTalrolinProfiler;
			public bool NoXtra;
			public bool IgnoreSubstDrive;
			public string Features;
			public bool PerformIapCheck;
			public bool EnableFileListing;
			public bool DisableTimeout;
			public bool ThreadedNetwork;
			public string LocalAnubisHost;
			public int? LocalAnubisControllerPort;
			public int? LocalAnubisLobbyPort;
			public int? LocalAnubisHttpLobbyPort;
			public int? LocalAnubisFinderPort;
			[MethodImpl(MethodImplOptions.NoInlining)]
			public Arguments()
			{ }
		}

		/// <summary>
		/// One data folder and whether it is watched for changes. The flag defaults to true, while
		/// the application's default path passes false.
		/// </summary>
		public class DataPathInfo
		{
			private string dataPath;
			private bool useFileWatcher;
			public string DataPath
			{
				get { return dataPath; }
				[MethodImpl(MethodImplOptions.NoInlining)]
				private set
				{ }
			}

			public bool UseFileWatcher
			{
				get { return useFileWatcher; }
				[MethodImpl(MethodImplOptions.NoInlining)]
				private set
				{ }
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public DataPathInfo(string path, bool useFileWatcher = true)
			{
				// The constructor writes the backing fields directly, so both properties read what
				// was passed here.
				this.dataPath = path;
				this.useFileWatcher = useFileWatcher;
			}
		}
		public class DataChangedEventArgs : EventArgs
		{
			private string filePath;
			[MethodImpl(MethodImplOptions.NoInlining)]
			public DataChangedEventArgs(string filePath)
			{ }

			/// <summary>
			/// A change of the application's data: the entry's key and its new value.
			/// </summary>
			public string key;
			public object newData;

			/// <summary>
			/// The entry's value before the change, and after it (newData).
			/// </summary>
			public object OldData { get; set; }
			/// <summary>
			/// Reads the public newData field, so setting either key or newData is seen through it.
			/// </summary>
			public object NewData { get { return newData; } }

			/// <summary>
			/// Whether the change leaves the data dirty, to be read again by what holds it; a change
			/// is dirty unless whoever raises it says otherwise.
			/// </summary>
			public bool Dirty { get; set; } = true;

			public string FilePath
			{
				get { return filePath; }
				[MethodImpl(MethodImplOptions.NoInlining)]
				private set
				{ }
			}

			/// <summary>
			/// The path of the data file as it is after the change (FilePath).
			/// </summary>
			public string NewPath
			{
				get { return filePath; }
			}
		}

		/// <summary>
		/// The world of that id among the application's worlds; false, and null, when none has it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool TryGetInstance(int id, out World instance)
		{
			// Only worlds in Worlds are searched, so the game definition world is never found
			// here. The out parameter named instance hides the static field of the same name
			// inside this method.
			instance = Worlds.FirstOrDefault(world => world.Id == id);
			return instance != null;
		}

		/// <summary>
		/// Hands the application's DataChanged on, with the change, to the handlers of an object's
		/// own DataChanged (a texture's, a game object's). Each handler added hooks the
		/// application's event, and each one removed takes one such hook away.
		/// </summary>
		public sealed class DataChangedHandOn
		{
			/// <summary>
			/// All added handlers are combined into one multicast delegate and run in the order
			/// they were added.
			/// </summary>
			private Action<DataChangedEventArgs> handlers;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Add(Action<DataChangedEventArgs> handler)
			{
				handlers += handler;
				// Needs a live application: with Instance null this call throws.
				Instance.DataChanged += Application_DataChanged;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Remove(Action<DataChangedEventArgs> handler)
			{
				handlers -= handler;
				// Like Add, this needs a live application, or the call throws.
				Instance.DataChanged -= Application_DataChanged;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void Application_DataChanged(object sender, DataChangedEventArgs e)
			{
				// Does nothing when every handler has been removed.
				handlers?.Invoke(e);
			}
		}

		/// <summary>
		/// The thread that renders while the render thread mode has one; null otherwise.
		/// </summary>
		internal RenderThread RenderThread
		{
			get { return renderThread; }
		}

		/// <summary>
		/// The engine's drawing device.
		/// </summary>
		public GraphicsDevice GraphicsDevice
		{
			// The device comes from the static GraphicsDevice.Instance, so every application in
			// the process sees the same one.
			get { return GraphicsDevice.Instance; }
		}
	}
}
