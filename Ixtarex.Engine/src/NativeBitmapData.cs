/*
 * Wraps a native bitmap object that lives in the engine and is reached through P/Invoke entry
 * points linked into the running process ("__Internal"). The public constructor asks the engine
 * for a new native object and keeps its pointer in self. Each public method then forwards self and
 * its arguments to the matching native function. Struct arguments such as colors and UV corners
 * are copied into unmanaged memory for the length of one call. Dispose destroys the native object
 * at most once, and only when this wrapper owns it, then leaves self at zero.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	public class NativeBitmapData : INativeReference, IDisposable
	{
		/// <summary>
		/// Every extern here uses cdecl and takes the native pointer first; bool parameters and
		/// returns are marshalled as a single byte (U1), so the native side must use a one-byte
		/// bool.
		/// </summary>
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void NativeBitmapData_Destruct(nint self);

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern nint NativeBitmapData_Construct();

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void NativeBitmapData_Init(nint self, int width, int height, [MarshalAs(UnmanagedType.U1)] bool transparent);

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool NativeBitmapData_InitFromFile(nint self, string path);

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool NativeBitmapData_InitFromTexture(nint self, nint glitchTexture);

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern nint NativeBitmapData_GetPath(nint self);

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int NativeBitmapData_GetWidth(nint self);

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int NativeBitmapData_GetHeight(nint self);

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern nint NativeBitmapData_GetTextureHandle(nint self);

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern nint NativeBitmapData_GetBitmapInfoHandle(nint self);

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void NativeBitmapData_BeginBufferedRender(nint self);

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void NativeBitmapData_EndBufferedRender(nint self);

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void NativeBitmapData_RenderList(nint self);

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void NativeBitmapData_Clear(nint self);

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void NativeBitmapData_FillRect(nint self, float x, float y, float w, float h, nint color);

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void NativeBitmapData_SetRegion(nint self, nint uvMin, nint uvMax);

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void NativeBitmapData_SetDisplaySize(nint self, int width, int height);

		/// <summary>
		/// Native pointer held by this instance. It is set by the constructor, ConstructNative or
		/// InitSelf, and is cleared to zero by Dispose.
		/// </summary>
		[TemplateIgnore(true)]
		private nint self;

		protected event Action Disposing;

		/// <summary>
		/// True when this wrapper owns the native object and must destroy it. InitSelf can set it
		/// false for an object owned elsewhere, and CloseHandle clears it so destruction happens at
		/// most once.
		/// </summary>
		private bool autoDestroy = true;

		/// <summary>
		/// Set at the end of Dispose so that a second Dispose returns at once.
		/// </summary>
		private bool disposed;

		/// <summary>
		/// Hands the raw pointer to other engine code only through the INativeReference interface;
		/// after Dispose it reads zero.
		/// </summary>
		[TemplateIgnore(true)]
		nint INativeReference.Self
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.self;
			}
		}

		/// <summary>
		/// Each instance built this way gets its own new native object, and owns it by default
		/// because autoDestroy starts as true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public NativeBitmapData()
		{
			this.self = NativeBitmapData.NativeBitmapData_Construct();
		}

		/// <summary>
		/// Lets a subclass point this wrapper at an existing native object. Passing autoDestroy
		/// false means Dispose leaves that object alive. Whatever pointer the constructor stored is
		/// replaced here, not destroyed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(nint _self, bool autoDestroy = true)
		{
			this.self = _self;
			this.autoDestroy = autoDestroy;
		}

		/// <summary>
		/// Destroys the native object only while autoDestroy is true, and clears the flag before
		/// the call, so a repeat call does nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			if (this.autoDestroy)
			{
				this.autoDestroy = false;
				NativeBitmapData.NativeBitmapData_Destruct(this.self);
			}
		}

		/// <summary>
		/// Explicit interface implementation that forwards to the public Dispose, so using blocks
		/// and direct calls take one path.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			this.Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Repeat calls return here, so the native destructor cannot run twice through Dispose.
			if (this.disposed)
			{
				return;
			}
			this.CloseHandle();
			// Zeroed after CloseHandle rather than before, because CloseHandle passes self to the
			// destructor.
			this.self = IntPtr.Zero;
			GC.SuppressFinalize(this);
			this.disposed = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
		}

		/// <summary>
		/// Asks the engine for a fresh object and overwrites self, as the constructor does; the
		/// previous pointer is not destroyed here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative()
		{
			this.self = NativeBitmapData.NativeBitmapData_Construct();
		}

		/// <summary>
		/// Sets up the native bitmap at the given size; transparent crosses as one byte.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Init(int width, int height, [MarshalAs(UnmanagedType.U1)] bool transparent)
		{
			NativeBitmapData.NativeBitmapData_Init(this.self, width, height, transparent);
		}

		/// <summary>
		/// Reads the image file into the bitmap; false when the engine can't read it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool InitFromFile(string path)
		{
			return NativeBitmapData.NativeBitmapData_InitFromFile(this.self, path);
		}

		/// <summary>
		/// The size the native bitmap has, as the engine gives it back.
		/// </summary>
		public int Width
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return NativeBitmapData.NativeBitmapData_GetWidth(this.self); }
		}

		public int Height
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return NativeBitmapData.NativeBitmapData_GetHeight(this.self); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BeginBufferedRender()
		{
			NativeBitmapData.NativeBitmapData_BeginBufferedRender(this.self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EndBufferedRender()
		{
			NativeBitmapData.NativeBitmapData_EndBufferedRender(this.self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RenderList()
		{
			NativeBitmapData.NativeBitmapData_RenderList(this.self);
		}

		/// <summary>
		/// Does not call the engine directly. It hands this wrapper object, not its pointer, to
		/// data.SetMeshData.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Render(RenderNativeData data)
		{
			data.SetMeshData(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
			NativeBitmapData.NativeBitmapData_Clear(this.self);
		}

		/// <summary>
		/// The color is copied into a block from AllocHGlobal sized by Marshal.SizeOf, and only
		/// that block's address crosses to the engine. The block is freed as soon as the native
		/// call returns, so the engine may read it only during the call and must not keep the
		/// pointer.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void FillRect(float x, float y, float w, float h, Color32 color)
		{
			// Allocate space for Color32 struct for marshalling
			IntPtr colorPtr = Marshal.AllocHGlobal(Marshal.SizeOf(color));
			Marshal.StructureToPtr(color, colorPtr, false);

			NativeBitmapData.NativeBitmapData_FillRect(this.self, x, y, w, h, colorPtr);

			// Free allocated memory for structures after usage
			Marshal.FreeHGlobal(colorPtr);
		}

		/// <summary>
		/// Follows the same copy, call, free pattern as FillRect, using one block for each corner.
		/// Both blocks stay valid until the native call returns and are freed afterwards.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetRegion(Vector2 uvMin, Vector2 uvMax)
		{
			// Allocate space for Vector2 struct for marshalling
			IntPtr uvMinPtr = Marshal.AllocHGlobal(Marshal.SizeOf(uvMin));
			Marshal.StructureToPtr(uvMin, uvMinPtr, false);
			
			// Allocate space for Vector2 struct for marshalling
			IntPtr uvMaxPtr = Marshal.AllocHGlobal(Marshal.SizeOf(uvMax));
			Marshal.StructureToPtr(uvMax, uvMaxPtr, false);
			
			NativeBitmapData.NativeBitmapData_SetRegion(this.self, uvMinPtr, uvMaxPtr);
			
			// Free allocated memory for structures after usage
			Marshal.FreeHGlobal(uvMinPtr);
			Marshal.FreeHGlobal(uvMaxPtr);
		}

		/// <summary>
		/// Width and height pass by value, so no unmanaged copy is needed here, unlike FillRect and
		/// SetRegion.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetDisplaySize(int width, int height)
		{
			NativeBitmapData.NativeBitmapData_SetDisplaySize(this.self, width, height);
		}
	}
}
