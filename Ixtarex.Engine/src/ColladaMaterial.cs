/*
 * Wraps a native Collada material pointer: the properties read its default flag, alpha flag and
 * base color through native calls on Handle, and disposal raises Disposing and then releases the
 * pointer at most once.
 */
using System;
using System.Runtime.InteropServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	public class ColladaMaterial : IDisposable, INativeReference
	{
		IntPtr handle;

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] static extern void ColladaMaterial_Destruct(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] static extern bool ColladaMaterial_IsDefault_private(IntPtr handle);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] static extern bool ColladaMaterial_GetAlpha_private(IntPtr handle);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)] static extern IntPtr ColladaMaterial_GetBaseColor_private(IntPtr handle);

		[TemplateIgnore(true)] IntPtr self;

		protected event Action Disposing;
		bool autoDestroy;
		bool disposed;

		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		/// <summary>
		/// Zeroing self afterwards stops a later call from destructing the same pointer twice, and
		/// makes Handle read zero from then on.
		/// </summary>
		void CloseHandle()
		{
			if (self != IntPtr.Zero)
				ColladaMaterial_Destruct(self);
			self = IntPtr.Zero;
		}

		/// <summary>
		/// Disposing is raised on every call, even after the first; the disposed flag lets the rest
		/// run only once.
		/// </summary>
		void IDisposable.Dispose()
		{
			if (Disposing != null)
				Disposing();

			if (disposed) return;

			Dispose2(true);
			if (!autoDestroy)
				CloseHandle();

			disposed = true;
			GC.SuppressFinalize(this);
		}

		public void Dispose()
		{
			((IDisposable)this).Dispose();
		}

		protected virtual void Dispose2(bool disposing)
		{
		}

		/// <summary>
		/// The same pointer goes to both handle and self, with autoDestroy false; the properties
		/// read it back through Handle.
		/// </summary>
		public ColladaMaterial(IntPtr handle)
		{
			this.handle = handle;
			this.InitSelf(handle, false);
		}

		public bool IsDefault { get { return ColladaMaterial_IsDefault_private(Handle); } }
		public bool Alpha { get { return ColladaMaterial_GetAlpha_private(Handle); } }
		/// <summary>
		/// The native string is read as UTF-8 into a new managed string on each access.
		/// </summary>
		public string BaseColor { get { return Marshal.PtrToStringUTF8(ColladaMaterial_GetBaseColor_private(Handle)); } }

		[TemplateIgnore(true)]	
		IntPtr INativeReference.Self { get { return self; } }

		public IntPtr Handle { get { return self; } }
	}
}
