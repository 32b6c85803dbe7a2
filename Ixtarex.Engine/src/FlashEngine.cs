/*
 * Holds the single engine object of the process, created on the first read of Instance, which owns
 * a native counterpart and the managed state shared by all movies. The constructor sets up the
 * collections and a TouchManager, then ConstructNative creates the native object and hooks
 * CloseHandle to the Disposing event so that Dispose later destroys it. Each frame, callers route
 * touches through ProcessTouches to the TouchManager and drive timers through UpdateActiveTimers,
 * which advances them only on the first call in a frame. Font and texture cache settings go
 * straight to native functions along with the stored pointer.
 */
using static Ixtarex.Engine.Math;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	public class FlashEngine : IDisposable, INativeReference
	{
		/// <summary>
		/// Set by the first read of Instance and kept from then on; the constructor is private, so
		/// this is the only engine object.
		/// </summary>
		private static FlashEngine instance;
		private SWFFile defaultSWFFile;
		#region DLL
		/// <summary>
		/// "__Internal" binds these entry points to the running executable rather than to a
		/// separately loaded library; the functions that act on an engine take the pointer from
		/// self as their first argument.
		/// </summary>
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void FlashEngine_Destruct(IntPtr self);

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		private static extern IntPtr FlashEngine_Construct();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void FlashEngine_Init(IntPtr self);
		#endregion

		/// <summary>
		/// Native engine pointer: zero until ConstructNative runs and zero again after CloseHandle,
		/// which is how both methods tell whether a native object exists.
		/// </summary>
		[TemplateIgnore]
		private IntPtr self;

		public static FlashEngine Instance
		{
			get
			{
				// Created lazily on first access; every later read returns the same object.
				if (instance == null)
					instance = new FlashEngine ();

				return instance;
			}
		}

		public SWFFile DefaultSWFFile
		{
			get
			{
				return defaultSWFFile;
			}
			[MethodImpl (MethodImplOptions.NoInlining)]
			private set
			{
			}
		}

		/// <summary>
		/// Backing delegate for ObjectCreated; it stays null while nobody subscribes, which
		/// OnObjectCreated checks before invoking it.
		/// </summary>
		private EventHandler objectCreated;
		public event EventHandler ObjectCreated
		{
			add
			{
				objectCreated += value;
			}
			remove
			{
				objectCreated -= value;
			}
		}

		private Dictionary<string, CharacterDefinition> mergedClassMap;
		private Dictionary<string, SWFFile> swfFiles;
		private Dictionary<IDisposable, WeakReference> nativeObjects;
		private List<IDisposable> disposedNativeObject;
		private TimeSpan gcTimeAccumulator;
		private const int gcIntervalMS = 2000;

		private TouchManager touchManager;

		/// <summary>
		/// A set, so queuing the same bitmap twice keeps one entry, and removing a bitmap that was
		/// never queued does nothing.
		/// </summary>
		private HashSet<BitmapData> dirtyBitmapDatas;
		/// <summary>
		/// Holds weak references, so registering a timer does not keep it alive; UpdateActiveTimers
		/// drops entries whose timer has been collected.
		/// </summary>
		private List<WeakReference<Timer>> activeTimers;
		/// <summary>
		/// Frame number of the last timer update; starting at -1 lets the first call through for
		/// any frame counter other than -1.
		/// </summary>
		private int timersFrame = -1;

		/// <summary>
		/// Reached only through Instance; it builds the managed collections and the TouchManager,
		/// then the native object.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		private FlashEngine ()
		{
			swfFiles = new Dictionary<string, SWFFile>();
			mergedClassMap = new Dictionary<string, CharacterDefinition>();
			dirtyBitmapDatas = new HashSet<BitmapData>();
			activeTimers = new List<WeakReference<Timer>>();
			touchManager = new TouchManager();
			ConstructNative();
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		private void FlashEngine_Disposing ()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EnsureInitialized()
		{
		}

		/// <summary>
		/// Raises ObjectCreated with source as the sender and EventArgs.Empty; with no subscribers
		/// nothing happens.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnObjectCreated (object source)
		{
			if (objectCreated != null)
				objectCreated(source, EventArgs.Empty);
		}

		public TouchManager TouchManager
		{
			get
			{
				return touchManager;
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void RegisterNativeObject (IDisposable nativeObject, object owner)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void DisposeNativeObject (IDisposable nativeObject)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void DisposeNativeObjectDeferred (IDisposable nativeObject)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void GarbageNativeObjects ()
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		private void AddFile (string fileName, out SWFFile swfFile)
		{
			swfFile = null;
		}

		/// <summary>
		/// Hands one movie's touches to the shared TouchManager, which reads the device's events
		/// once per frame however many components call this.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		internal void ProcessTouches (SWFComponent component)
		{
			touchManager.ProcessTouches(component);
		}

		#region Dirty Bitmap Data handling
		[MethodImpl (MethodImplOptions.NoInlining)]
		internal void QueueDirtyBitmapData (BitmapData bitmapData)
		{
			dirtyBitmapDatas.Add(bitmapData);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		internal void RemoveDirtyBitmapData (BitmapData bitmapData)
		{
			dirtyBitmapDatas.Remove(bitmapData);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		internal void ProcessDirtyBitmapData ()
		{
		}
		#endregion

		#region Timer handling
		/// <summary>
		/// Stores only a weak reference, so something else must keep the Timer alive for it to go
		/// on updating.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		internal void RegisterTimer (Timer t)
		{
			activeTimers.Add(new WeakReference<Timer>(t));
		}

		/// <summary>
		/// Example: with FrameCounter at 42, the first call updates every live timer by deltaTime,
		/// and a second call during frame 42 returns at once.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		internal void UpdateActiveTimers (Time deltaTime)
		{
			// Timers count once a frame, however many movies advance in it.
			int frame = GameApplication.Instance.FrameCounter;
			if (frame == timersFrame)
				return;
			timersFrame = frame;
			// A timer nothing holds any more is dropped.
			activeTimers.RemoveAll(reference => !reference.TryGetTarget(out Timer timer));
			// Iterates over a copy, so the list can grow through RegisterTimer during a timer's
			// Update without breaking the loop; the second TryGetTarget covers a timer collected
			// after the pruning.
			foreach (WeakReference<Timer> reference in activeTimers.ToArray())
			{
				if (reference.TryGetTarget(out Timer timer))
					timer.Update(deltaTime);
			}
		}
		#endregion

		#region INativeReference
		/// <summary>
		/// Explicit interface member that exposes the native pointer to code handling
		/// INativeReference objects.
		/// </summary>
		[TemplateIgnore]
		IntPtr INativeReference.Self
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return self;
			}
		}

		/// <summary>
		/// Handlers run from Dispose in subscription order, before Dispose2; ConstructNative
		/// subscribes CloseHandle here.
		/// </summary>
		protected event Action Disposing
		{
			add
			{
				disposingHandler += value;
			}
			remove
			{
				disposingHandler -= value;
			}
		}

		/// <summary>
		/// With autoDestroy false, Dispose skips the Disposing handlers, so CloseHandle never runs
		/// and the native object is not destroyed through this wrapper.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		protected void InitSelf (IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void IDisposable.Dispose ()
		{
			Dispose();
		}

		Action disposingHandler;
		bool autoDestroy = true;
		bool disposed;

		/// <summary>
		/// Destroys the native object
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		private void CloseHandle ()
		{
			// Zeroing the pointer after destruction makes a second call do nothing and leaves
			// INativeReference.Self reading zero.
			if (self != IntPtr.Zero)
			{
				FlashEngine_Destruct(self);
				self = IntPtr.Zero;
			}
		}
		#endregion

		/// <summary>
		/// Destroys the native object
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void Dispose ()
		{
			// The disposed flag turns repeated calls into no-ops; the handlers run first, then
			// Dispose2(true), and the flag is set only after both return.
			if (!disposed)
			{
				if (autoDestroy && disposingHandler != null)
					disposingHandler();
				Dispose2(true);
				disposed = true;
			}
		}

		/// <summary>
		/// Override point for subclasses, called at most once, from Dispose, after the Disposing
		/// handlers.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		protected virtual void Dispose2 (bool disposing)
		{
		}

		/// <summary>
		/// Called from the constructor; the zero check stops a second call from building another
		/// native object or subscribing CloseHandle twice.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative ()
		{
			if (self == IntPtr.Zero)
			{
				InitSelf(FlashEngine_Construct());
				Disposing += CloseHandle;
			}
		}

		#region DLL
		/// <summary>
		/// Rendering, font and texture bindings; bool parameters and return values are marshalled
		/// as a single byte (U1).
		/// </summary>
		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void FlashEngine_BeginSubmitMask(IntPtr self);

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void FlashEngine_EndSubmitMask(IntPtr self);

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void FlashEngine_DisableMask(IntPtr self);

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void FlashEngine_SetBlendMode(IntPtr self, int blendMode);

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void FlashEngine_AddFilter(IntPtr self, IntPtr fParams, IntPtr bParams, int Id);

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void FlashEngine_BeginFilter(IntPtr self, float x, float y, float width, float height);

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void FlashEngine_EndFilter(IntPtr self, float x, float y, float width, float height);

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		private static extern float FlashEngine_GetFontMaxScale(IntPtr self);

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void FlashEngine_SetFontMaxScale(IntPtr self, float maxScale);

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void FlashEngine_SetFontScale(IntPtr self, float maxScale);

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void FlashEngine_GetGlyphTextureCacheSize(IntPtr self, IntPtr ret);

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void FlashEngine_SetGlyphTextureCacheSize(IntPtr self, IntPtr size);

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void FlashEngine_GetBitmapTextureCacheSize(IntPtr self, IntPtr ret);

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void FlashEngine_SetBitmapTextureCacheSize(IntPtr self, IntPtr size);

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void FlashEngine_SetUseLowTexture(IntPtr self, [MarshalAs (UnmanagedType.U1)]bool value);

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		[return: MarshalAs (UnmanagedType.U1)]
		private static extern bool FlashEngine_GetUseLowTexture(IntPtr self);

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void FlashEngine_SetUseDLC(IntPtr self, [MarshalAs (UnmanagedType.U1)]bool value);

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		[return: MarshalAs (UnmanagedType.U1)]
		private static extern bool FlashEngine_GetUseDLC(IntPtr self);

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void FlashEngine_SetDLCMandatoryCompleted(IntPtr self, [MarshalAs (UnmanagedType.U1)]bool value);

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		[return: MarshalAs (UnmanagedType.U1)]
		private static extern bool FlashEngine_GetDLCMandatoryCompleted(IntPtr self);
		#endregion

		#region Filters
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void Init()
		{
		}
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void BeginSubmitMask()
		{
		}
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void EndSubmitMask()
		{
		}
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void DisableMask()
		{
		}
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void SetBlendMode(int blendMode)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void AddFilter(IntPtr fParams, IntPtr bParams, int Id)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void BeginFilter(float x, float y, float width, float height)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void EndFilter(float x, float y, float width, float height)
		{
		}

		/// <summary>
		/// Passes the value through unchanged; the managed side checks no range.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void SetFontMaxScale(float maxScale)
		{
			FlashEngine_SetFontMaxScale(self, maxScale);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void SetFontScale(float maxScale)
		{
			FlashEngine_SetFontScale(self, maxScale);
		}

		/// <summary>
		/// Passes the address of the method's own copy of size; that pointer is valid only for the
		/// duration of the native call.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void SetGlyphTextureCacheSize(Vector2 size)
		{
			unsafe { FlashEngine_SetGlyphTextureCacheSize(self, (IntPtr)(&size)); }
		}

		/// <summary>
		/// Same pattern as the glyph cache: the pointer refers to a parameter copy on this call's
		/// stack.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void SetBitmapTextureCacheSize(Vector2 size)
		{
			unsafe { FlashEngine_SetBitmapTextureCacheSize(self, (IntPtr)(&size)); }
		}
		#endregion

		public bool DLCMandatoryCompleted
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public bool UseLowTexture
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public bool UseDLC
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			set
			{
			}
		}

	}
}
