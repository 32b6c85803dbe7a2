/*
 * Wraps a native vector-drawing object behind an immediate API covering fills, line styles,
 * moveTo/lineTo paths, clearing and antialiasing; each call is forwarded to an engine function
 * together with the stored pointer. Ownership follows the same rules as NativeBitmapData. The
 * constructor creates an owned native object, InitSelf can adopt one with or without ownership,
 * and Dispose destroys it at most once and then zeroes the pointer. Colors cross to the engine as
 * pointers to short-lived unmanaged copies.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	public class NativeGraphics : INativeReference, IDisposable
	{
		/// <summary>
		/// Entry points resolve in the running process with cdecl. The entry point defaults to the
		/// method name, so the lowercase names must match the native symbols exactly, and renaming
		/// them breaks the binding.
		/// </summary>
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void NativeGraphics_Destruct(nint self);

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern nint NativeGraphics_Construct();

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void NativeGraphics_beginFill(nint self, nint color);

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void NativeGraphics_beginBitmapFill(nint self, nint bitmapInfo, nint matrix4, [MarshalAs(UnmanagedType.U1)] bool repeat);

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void NativeGraphics_endFill(nint self);

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void NativeGraphics_lineStyle(nint self, nint color, float thickness);

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void NativeGraphics_moveTo(nint self, float x, float y);

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void NativeGraphics_lineTo(nint self, float x, float y);

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void NativeGraphics_clear(nint self);

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void NativeGraphics_enableAntiAliasing(nint self, [MarshalAs(UnmanagedType.U1)] bool enable);

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool NativeGraphics_isEnabledAntiAliasing(nint self);

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool NativeGraphics_hitTest(nint self, float x, float y);

		/// <summary>
		/// Pointer to the native object; it is zero after Dispose.
		/// </summary>
		[TemplateIgnore(true)]
		private nint self;

		protected event Action Disposing;

		/// <summary>
		/// Ownership flag. CloseHandle destroys the native object only while this is true, and
		/// clears it first so destruction happens once.
		/// </summary>
		private bool autoDestroy = true;

		private bool disposed;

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
		/// Every instance made this way creates and owns a new native object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public NativeGraphics()
		{
			this.self = NativeGraphics.NativeGraphics_Construct();
		}

		/// <summary>
		/// Adopts an existing native pointer. With autoDestroy false, Dispose zeroes the pointer
		/// but leaves the native object alive for its real owner.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(nint _self, bool autoDestroy = true)
		{
			this.self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			if (this.autoDestroy)
			{
				this.autoDestroy = false;
				NativeGraphics.NativeGraphics_Destruct(this.self);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			this.Dispose();
		}

		/// <summary>
		/// The disposed flag makes repeat calls do nothing. self is cleared only after CloseHandle,
		/// because CloseHandle needs it to destroy the object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			if (this.disposed)
			{
				return;
			}
			this.CloseHandle();
			this.self = IntPtr.Zero;
			GC.SuppressFinalize(this);
			this.disposed = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative()
		{
			this.self = NativeGraphics.NativeGraphics_Construct();
		}

		/// <summary>
		/// Passes this wrapper itself to data.SetMeshData; no native graphics call is made here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Render(RenderNativeData data)
		{
			data.SetMeshData(this);
		}

		/// <summary>
		/// Copies the Color32 into memory from AllocHGlobal and passes that address. The memory is
		/// freed right after the call, so the engine can read the color only while beginFill runs.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void beginFill(Color32 color)
		{
			// Allocate space for Color32 struct for marshalling
			IntPtr colorPtr = Marshal.AllocHGlobal(Marshal.SizeOf(color));
			Marshal.StructureToPtr(color, colorPtr, false);

			NativeGraphics.NativeGraphics_beginFill(this.self, colorPtr);

			// Free allocated memory for structures after usage
			Marshal.FreeHGlobal(colorPtr);
		}

		/// <summary>
		/// Unlike beginFill, the bitmap info and matrix arrive already as native pointers and pass
		/// through untouched, so the caller must keep whatever they point to valid for the call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void beginBitmapFill(nint bitmapInfo, nint matrix4, [MarshalAs(UnmanagedType.U1)] bool repeat)
		{
			NativeGraphics.NativeGraphics_beginBitmapFill(this.self, bitmapInfo, matrix4, repeat);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void endFill()
		{
			NativeGraphics.NativeGraphics_endFill(this.self);
		}

		/// <summary>
		/// Uses the same temporary unmanaged copy of the color as beginFill, while thickness passes
		/// by value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void lineStyle(Color32 color, float thickness)
		{
			// Allocate space for Color32 struct for marshalling
			IntPtr colorPtr = Marshal.AllocHGlobal(Marshal.SizeOf(color));
			Marshal.StructureToPtr(color, colorPtr, false);

			NativeGraphics.NativeGraphics_lineStyle(this.self, colorPtr, thickness);

			// Free allocated memory for structures after usage
			Marshal.FreeHGlobal(colorPtr);
		}

		/// <summary>
		/// Coordinates pass by value as floats, with no marshalling buffers.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void moveTo(float x, float y)
		{
			NativeGraphics.NativeGraphics_moveTo(this.self, x, y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void lineTo(float x, float y)
		{
			NativeGraphics.NativeGraphics_lineTo(this.self, x, y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void clear()
		{
			NativeGraphics.NativeGraphics_clear(this.self);
		}

		/// <summary>
		/// The flag is marshalled as a single byte to match the extern declaration.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void enableAntiAliasing([MarshalAs(UnmanagedType.U1)] bool enable)
		{
			NativeGraphics.NativeGraphics_enableAntiAliasing(this.self, enable);
		}
	}
}
