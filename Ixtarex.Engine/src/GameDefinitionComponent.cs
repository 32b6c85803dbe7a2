/*
 * Holds a game's definition for the editor: some values live in a native object reached through
 * exported functions, and the rest in managed fields filled by setters. The constructor calls
 * ConstructNative, which creates the native object, keeps its handle in self and subscribes
 * CloseHandle to Disposing. Native-backed properties pass self to the matching export, so they
 * rely on that handle being set. Dispose raises Disposing only when autoDestroy is true, which
 * frees the native object, then calls Dispose2 and suppresses finalization; repeat calls do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	using Ixtarex.Templates;

	[Component("Game Definition/Game Definition", true)]
	[KeepInHeadlessMode(true)]
	public class GameDefinitionComponent : Component, IDisposable, INativeReference
	{
		/// <summary>
		/// Zero means there is no native object. CloseHandle zeroes it after destroying, so the
		/// destroy export runs at most once per handle.
		/// </summary>
		[TemplateIgnore(true)] 
		private IntPtr self;
		/// <summary>
		/// Set by InitSelf. When false, Dispose does not raise Disposing, so the native object is
		/// not destroyed through this instance.
		/// </summary>
		private bool autoDestroy;
		private bool disposed;

		/// <summary>
		/// ConstructNative subscribes CloseHandle here. Handlers run only from Dispose, and only
		/// when autoDestroy is true.
		/// </summary>
		protected event Action Disposing;

		private string gameName;
		private string gameProfileSelector;
		private readonly string dlcSlot;
		private readonly string previousDlcSlot;

		private float framerateLimit;
		private float editorFramerateLimit;
		private float loadingFramerateLimit;
		private float headlessFramerateLimit;
		private float physicsFramerate;
		private bool physicsMultithreaded;
		private int physicsMaxFramesPerUpdate;

		private int skipRenderFrames;

		private bool useObfuscatedFileSystem;

		private string splashScreenFilename;
		private string splashWideScreenFilename;

		private List<string> headlessLayersToExclude;
		private bool headlessInhibitCollada;

		/// <summary>
		/// __Internal binds these exports to native code linked into the running program itself
		/// rather than to a separate library.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "GameDefinitionComponent_Destruct", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameDefinitionComponent_Destruct(IntPtr self);

		[DllImport("__Internal", EntryPoint = "GameDefinitionComponent_Construct", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameDefinitionComponent_Construct();
		
		
		// Version
		[DllImport("__Internal", EntryPoint = "GameDefinitionComponent_GetVersion", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameDefinitionComponent_GetVersion(IntPtr self);

		[DllImport("__Internal", EntryPoint = "GameDefinitionComponent_SetVersion", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameDefinitionComponent_SetVersion(IntPtr self, string value);

		/// <summary>
		/// The getter copies the native ANSI string into a managed one, giving null for a zero
		/// pointer. The setter passes value as an ANSI string, the default for string parameters
		/// here.
		/// </summary>
		[TemplateIgnore(true)]
		public string Version
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Marshal.PtrToStringAnsi(GameDefinitionComponent_GetVersion(self)); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { GameDefinitionComponent_SetVersion(self, value); }
		}

		// Revision
		[DllImport("__Internal", EntryPoint = "GameDefinitionComponent_GetRevision", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameDefinitionComponent_GetRevision(IntPtr self);

		[DllImport("__Internal", EntryPoint = "GameDefinitionComponent_SetRevision", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameDefinitionComponent_SetRevision(IntPtr self, string value);

		/// <summary>
		/// Write-only: the value goes straight to the native object.
		/// </summary>
		[TemplateIgnore(true)]
		public string Revision
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { GameDefinitionComponent_SetRevision(self, value); }
		}

		// ClientID
		[DllImport("__Internal", EntryPoint = "GameDefinitionComponent_GetClientID", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameDefinitionComponent_GetClientID(IntPtr self);

		[DllImport("__Internal", EntryPoint = "GameDefinitionComponent_SetClientID", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameDefinitionComponent_SetClientID(IntPtr self, string value);

		/// <summary>
		/// Same ANSI round trip as Version.
		/// </summary>
		[TemplateIgnore(true)]
		public string ClientID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Marshal.PtrToStringAnsi(GameDefinitionComponent_GetClientID(self)); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { GameDefinitionComponent_SetClientID(self, value); }
		}

		// BundleId
		[DllImport("__Internal", EntryPoint = "GameDefinitionComponent_GetBundleId", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameDefinitionComponent_GetBundleId(IntPtr self);

		[DllImport("__Internal", EntryPoint = "GameDefinitionComponent_SetBundleId", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameDefinitionComponent_SetBundleId(IntPtr self, string value);

		[TemplateIgnore(true)]
		public string BundleId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Marshal.PtrToStringAnsi(GameDefinitionComponent_GetBundleId(self)); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { GameDefinitionComponent_SetBundleId(self, value); }
		}

		// GameCode
		[DllImport("__Internal", EntryPoint = "GameDefinitionComponent_GetGameCode", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameDefinitionComponent_GetGameCode(IntPtr self);

		/// <summary>
		/// Unlike the other native strings, this one is read as UTF-16, so the export must return a
		/// wide string.
		/// </summary>
		[TemplateIgnore(true)]
		public string GameCode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return System.Runtime.InteropServices.Marshal.PtrToStringUni(GameDefinitionComponent_GetGameCode(self)); }
		}

		/// <summary>
		/// Set the Game Name
		/// </summary>
		public string GameName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { gameName = value; }
		}

		public string GameProfileSelector
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { gameProfileSelector = value; }
		}

		/// <summary>
		/// The five ClientID parts pass the fixed indexes 0 to 4, in declaration order, to
		/// SetClientIDPart.
		/// </summary>
		[TemplateIgnore(true)]
		public string ClientID_PID { [MethodImpl(MethodImplOptions.NoInlining)] set { SetClientIDPart(0, value); } }
		[TemplateIgnore(true)]
		public string ClientID_GGI { [MethodImpl(MethodImplOptions.NoInlining)] set { SetClientIDPart(1, value); } }
		[TemplateIgnore(true)]
		public string ClientID_Version { [MethodImpl(MethodImplOptions.NoInlining)] set { SetClientIDPart(2, value); } }
		[TemplateIgnore(true)]
		public string ClientID_Platform { [MethodImpl(MethodImplOptions.NoInlining)] set { SetClientIDPart(3, value); } }
		[TemplateIgnore(true)]
		public string ClientID_Store { [MethodImpl(MethodImplOptions.NoInlining)] set { SetClientIDPart(4, value); } }

		[TemplateIgnore(true)]
		public string DlcSlot { [MethodImpl(MethodImplOptions.NoInlining)] get { return dlcSlot; } }
		[TemplateIgnore(true)]
		public string PreviousDlcSlot { [MethodImpl(MethodImplOptions.NoInlining)] get { return previousDlcSlot; } }

		/// <summary>
		/// Set the device framerate limit
		/// </summary>
		public float FramerateLimit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { framerateLimit = value; }
		}
		/// <summary>
		/// Set the editor framerate limit
		/// </summary>
		public float EditorFramerateLimit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { editorFramerateLimit = value; }
		}

		/// <summary>
		/// This and the other managed setters store the value as given, with no range check, so
		/// zero or negative values are kept.
		/// </summary>
		public float LoadingFramerateLimit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { loadingFramerateLimit = value; }

		}

		public float HeadlessFramerateLimit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { headlessFramerateLimit = value; }
		}

		public float PhysicsFramerate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { physicsFramerate = value; }
		}

		public bool PhysicsMultithreaded
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { physicsMultithreaded = value; }
		}

		public int PhysicsMaxFramesPerUpdate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { physicsMaxFramesPerUpdate = value; }
		}

		public int SkipRenderFrames
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { skipRenderFrames = value; }
		}
		/// <summary>
		/// Use obfuscated file system
		/// </summary>
		public bool UseObfuscatedFileSystem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { useObfuscatedFileSystem = value; }
		}

		public string SplashScreenFilename
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { splashScreenFilename = value; }
		}

		public string SplashWideScreenFilename
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { splashWideScreenFilename = value; }
		}

		public List<string> HeadlessLayersToExclude// for testing purpose
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { headlessLayersToExclude = value; }
		}

		public bool HeadlessInhibitCollada
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { headlessInhibitCollada = value; }
		}

		/// <summary>
		/// GameDefinitionComponent - Default Constructor
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GameDefinitionComponent()
		{
			// ConstructNative is virtual, so an override in a derived class runs here, before that
			// class's constructor body.
			ConstructNative();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetClientIDPart(int id, string part)
		{
		}

		[TemplateIgnore(true)]
		IntPtr INativeReference.Self
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return self; }
		}

		/// <summary>
		/// Overwrites self without destroying any previous handle. ConstructNative calls it only
		/// while self is zero.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			// Can run repeatedly: after the first call self is zero, and nothing more happens.
			if (self != IntPtr.Zero)
			{
				GameDefinitionComponent_Destruct(self);
				self = IntPtr.Zero;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			// The interface method and the public method take the same path, so the disposal steps
			// live in one place.
			Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Order matters: Disposing runs first, which may destroy the native object, then
			// Dispose2, then disposed is set so later calls return at once. With autoDestroy
			// false, the handle stays in self.
			if (!disposed)
			{
				if (autoDestroy && Disposing != null)
					Disposing();
				Dispose2(true);
				disposed = true;
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Hook for derived classes, called once from Dispose with true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative()
		{
			// The guard keeps a second call from creating another native object or subscribing
			// CloseHandle twice while a handle is held.
			if (self == IntPtr.Zero)
			{
				InitSelf(GameDefinitionComponent_Construct());
				Disposing += CloseHandle;
			}
		}
	}
}
