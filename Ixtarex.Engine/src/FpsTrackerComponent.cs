/*
 * Wraps a native FPS tracker object reached through P/Invoke. The constructor calls
 * ConstructNative, which creates the native instance and stores its pointer through InitSelf.
 * RecordFpsStart and RecordFpsStop pass that pointer and a label to the native side. Both dispose
 * paths end in CloseHandle, which raises Disposing, destroys the native object and clears the
 * pointer, and each runs it only while autoDestroy is set.
 */
using System;

using Ixtarex.Aspects;
using System.Runtime.InteropServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	public class FpsTrackerComponent : Component, IDisposable, INativeReference
	{
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void FpsTrackerComponent_Destruct(IntPtr self);

		[TemplateIgnore( true )]
		private IntPtr self;

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr FpsTrackerComponent_Construct();

		public FpsTrackerComponent()
		{
			ConstructNative();
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void FpsTrackerComponent_RecordFpsStart(IntPtr self, string fpsLabel);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void FpsTrackerComponent_RecordFpsStop(IntPtr self, string fpsLabel);

		[TemplateIgnore( true )]
		IntPtr INativeReference.Self
		{
			get { return self; }
		}

		protected event Action Disposing;

		/// <summary>
		/// With autoDestroy false, neither Dispose path calls CloseHandle, so the native object is
		/// not destroyed here.
		/// </summary>
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		private void CloseHandle()
		{
			if( null != Disposing )
				Disposing();
			// Zeroing self makes a second call skip the native destroy, though Disposing is raised
			// again.
			if( IntPtr.Zero != self )
			{
				FpsTrackerComponent_Destruct( self );
				self = IntPtr.Zero;
			}
			System.GC.SuppressFinalize( this );
		}

		void IDisposable.Dispose()
		{
			if( autoDestroy )
				CloseHandle();
		}

		public void Dispose()
		{
			if( !disposed )
			{
				Dispose2( autoDestroy );
				disposed = true;
			}
		}

		protected virtual void Dispose2(bool disposing)
		{
			if( disposing )
				CloseHandle();
		}

		/// <summary>
		/// Runs from the base constructor, so an override runs before a derived constructor's body.
		/// </summary>
		protected virtual void ConstructNative()
		{
			InitSelf( FpsTrackerComponent_Construct() );
		}

		public void RecordFpsStart(string fpsLabel)
		{
			FpsTrackerComponent_RecordFpsStart( self, fpsLabel );
		}

		public void RecordFpsStop(string fpsLabel)
		{
			FpsTrackerComponent_RecordFpsStop( self, fpsLabel );
		}

		private bool autoDestroy = true;
		private bool disposed;
	}
}
