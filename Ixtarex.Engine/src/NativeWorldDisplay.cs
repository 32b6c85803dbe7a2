/*
 * Wraps one native world display object behind a handle held in self. The constructor calls the
 * virtual ConstructNative, which creates the native object, stores its handle through InitSelf and
 * subscribes CloseHandle to Disposing. Dispose runs those handlers once, and only when autoDestroy
 * is set; CloseHandle then destroys the native object and zeroes the handle. Every other member
 * passes self straight to its native entry point.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;
using Ixtarex.Util;
namespace Ixtarex.Engine {
	public class NativeWorldDisplay: IDisposable, INativeReference {
		/// <summary>
		/// Handlers collected here run once from Dispose, and ConstructNative adds CloseHandle to
		/// them.
		/// </summary>
		protected event Action Disposing {
			[MethodImpl(MethodImplOptions.NoInlining)] add { disposingHandlers += value; }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { disposingHandlers -= value; }
		}

		[TemplateIgnore(true)]
		nint INativeReference.Self {
			[MethodImpl(MethodImplOptions.NoInlining)] get { return self; }
		}

		[DllImport("__Internal", EntryPoint= "NativeWorldDisplay_Destruct", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] private static extern void NativeWorldDisplay_Destruct(nint self);

		/// <summary>
		/// Returns the handle of a newly created native object, which InitSelf stores in self.
		/// </summary>
		[DllImport("__Internal", EntryPoint= "NativeWorldDisplay_Construct", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] private static extern nint NativeWorldDisplay_Construct();

		[DllImport("__Internal", EntryPoint= "NativeWorldDisplay_SetRoot", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] private static extern void NativeWorldDisplay_SetRoot(nint self, nint gameObject);

		[DllImport("__Internal", EntryPoint= "NativeWorldDisplay_Advance", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] private static extern void NativeWorldDisplay_Advance(nint self, uint dt);

		[DllImport("__Internal", EntryPoint= "NativeWorldDisplay_SetOrtho", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] private static extern void NativeWorldDisplay_SetOrtho(nint self, [MarshalAs(UnmanagedType.U1)] bool value);

		[DllImport("__Internal", EntryPoint= "NativeWorldDisplay_GetOrtho", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] [return : MarshalAs(UnmanagedType.U1)] private static extern bool NativeWorldDisplay_GetOrtho(nint self);

		[DllImport("__Internal", EntryPoint= "NativeWorldDisplay_SetScale", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] private static extern void NativeWorldDisplay_SetScale(nint self, float value);

		[DllImport("__Internal", EntryPoint= "NativeWorldDisplay_GetScale", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] private static extern float NativeWorldDisplay_GetScale(nint self);

		[DllImport("__Internal", EntryPoint= "NativeWorldDisplay_SetId", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] private static extern void NativeWorldDisplay_SetId(nint self, int value);

		/// <summary>
		/// One frame of the world shown.
		/// </summary>
		[DllImport("__Internal", EntryPoint= "NativeWorldDisplay_Update", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] private static extern void NativeWorldDisplay_Update(nint self);

		/// <summary>
		/// Zero means no native object is held; InitSelf sets this handle and CloseHandle clears
		/// it.
		/// </summary>
		[TemplateIgnore(true)]
		private nint self;

		private Action disposingHandlers;

		/// <summary>
		/// When this is false, Dispose skips the Disposing handlers, so CloseHandle does not run
		/// and the native object is not destroyed here.
		/// </summary>
		private bool autoDestroy;

		/// <summary>
		/// Makes Dispose idempotent: a second call finds this flag set and returns without running
		/// anything.
		/// </summary>
		private bool disposed;

		/// <summary>
		/// ConstructNative is virtual, so a subclass override runs before that subclass's own
		/// constructor body.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public NativeWorldDisplay() { ConstructNative(); }

		/// <summary>
		/// autoDestroy defaults to true; passing false leaves destruction of the native object to
		/// whoever owns it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(nint _self, bool autoDestroy= true) { self = _self; this.autoDestroy = autoDestroy; }

		/// <summary>
		/// Zeroing the handle after the destruct call makes any later call to CloseHandle do
		/// nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle() { if (self != IntPtr.Zero) { NativeWorldDisplay_Destruct(self); self = IntPtr.Zero; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose() { Dispose(); }

		/// <summary>
		/// Runs the handlers first, then Dispose2, and sets disposed only after both have run.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose() { if (!disposed) { if (autoDestroy && disposingHandlers != null) disposingHandlers(); Dispose2(true); disposed = true; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing) {}

		/// <summary>
		/// The zero check keeps an object that already holds a handle from creating a second native
		/// object or subscribing CloseHandle twice.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative() { if (self == IntPtr.Zero) { InitSelf(NativeWorldDisplay_Construct()); Disposing += CloseHandle; } }

		/// <summary>
		/// The gameObject handle is passed on unchanged, with no check made on the managed side.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetRoot(nint gameObject) { NativeWorldDisplay_SetRoot(self, gameObject); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Advance(uint dt) { NativeWorldDisplay_Advance(self, dt); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Render(RenderNativeData data) {}

		/// <summary>
		/// No managed copy is kept; each get and set goes to the native object.
		/// </summary>
		public bool Ortho {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return NativeWorldDisplay_GetOrtho(self); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { NativeWorldDisplay_SetOrtho(self, value); }
		}

		public float Scale {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return NativeWorldDisplay_GetScale(self); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { NativeWorldDisplay_SetScale(self, value); }
		}

		/// <summary>
		/// The kind of native object this is, as the engine indexes them.
		/// </summary>
		public enum IndexType {
			WORLD_DISPLAY
		}

		/// <summary>
		/// This property is write-only, because there is no native getter for the id.
		/// </summary>
		public int Id {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { NativeWorldDisplay_SetId(self, value); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update() { NativeWorldDisplay_Update(self); }

	} //class NativeWorldDisplay

} //namespace Ixtarex.Engine
