/*
 * Wraps a native touch device object: the constructor creates it through ConstructNative, and
 * Dispose destroys it once through the CloseHandle handler. While recording is on, the native side
 * keeps a list of touch events. Callers count them with NumEvents, read them one by one with
 * GetEvent and then empty the list with ClearEvents, in that order each frame, as TouchManager
 * does. Each event arrives as a TouchInfo struct that the native code fills in place.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	public partial class TouchGamepad : IDisposable, INativeReference
	{
		/// <summary>
		/// How far a touch has gone (the device's numbering).
		/// </summary>
		public enum TouchPhase
		{
			/// <summary>
			/// The values are 0 to 4 in this order, and the native side writes them as ints into
			/// TouchInfo.Phase, so reordering them breaks the mapping.
			/// </summary>
			Began,
			Moved,
			Stationary,
			Ended,
			Cancelled,
		}

		/// <summary>
		/// One finger on the screen as the device reports it: its number, where it is in screen
		/// pixels, how far it has gone and when (seconds).
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct TouchInfo
		{
			/// <summary>
			/// Sequential layout keeps the fields in declared order so native code can write the
			/// struct through a raw pointer; changing field order or types breaks that contract.
			/// </summary>
			public ulong Id;
			public Vector2 Position;
			public TouchPhase Phase;
			/// <summary>
			/// Seconds; TouchManager multiplies differences of this value by 1000 to compare them
			/// with its millisecond delays.
			/// </summary>
			public double Time;
		}

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool TouchGamepad_GetIsConnected(IntPtr self);

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		private static extern int TouchGamepad_GetNumTouches(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void TouchGamepad_GetTouch(IntPtr self, int index, IntPtr ret);

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void TouchGamepad_SetRecordEvents(IntPtr self, [MarshalAs (UnmanagedType.U1)]bool enabled);

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void TouchGamepad_ClearEvents(IntPtr self);

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		private static extern int TouchGamepad_GetNumEvents(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void TouchGamepad_GetEvent(IntPtr self, int index, IntPtr ret);

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		private static extern void TouchGamepad_Destruct(IntPtr self);

		/// <summary>
		/// Builds the native object at once; each instance owns its own native handle.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public TouchGamepad ()
		{
			ConstructNative();
		}

		/// <summary>
		/// EntryPoint repeats the method name, so the binding resolves to the same symbol either
		/// way.
		/// </summary>
		[DllImport ("__Internal", EntryPoint = "TouchGamepad_Construct", CallingConvention = CallingConvention.Cdecl), MethodImpl (MethodImplOptions.NoInlining)]
		private static extern IntPtr TouchGamepad_Construct ();

		#region INativeReference
		[TemplateIgnore]
		IntPtr INativeReference.Self
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return self;
			}
		}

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
		/// With autoDestroy false, Dispose does not run CloseHandle, and the native object stays
		/// alive.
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

		[TemplateIgnore]
		private IntPtr self;
		Action disposingHandler;
		bool autoDestroy = true;
		bool disposed;

		/// <summary>
		/// Destroys the native object
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		private void CloseHandle ()
		{
			// Zeroing after destruction keeps a second call from destroying the same object twice.
			if (self != IntPtr.Zero)
			{
				TouchGamepad_Destruct(self);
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
			// Runs the Disposing handlers, including CloseHandle, then Dispose2, all at most once.
			if (!disposed)
			{
				if (autoDestroy && disposingHandler != null)
					disposingHandler();
				Dispose2(true);
				disposed = true;
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected virtual void Dispose2 (bool disposing)
		{
		}

		/// <summary>
		/// TouchManager enables recording once, in its static constructor, before it reads any
		/// events.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void SetRecordEvents ([MarshalAs(UnmanagedType.U1)]bool enabled)
		{
			TouchGamepad_SetRecordEvents(self, enabled);
		}

		/// <summary>
		/// Empties the recorded list, so the next NumEvents counts only events that arrive
		/// afterwards.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void ClearEvents ()
		{
			TouchGamepad_ClearEvents(self);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative ()
		{
			// Guarded so the native object is created, and CloseHandle subscribed, only once.
			if (self == IntPtr.Zero)
			{
				InitSelf(TouchGamepad_Construct());
				Disposing += CloseHandle;
			}
		}

		public bool IsConnected
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return TouchGamepad_GetIsConnected(self);
			}
		}

		/// <summary>
		/// The touch events the device recorded since they were last cleared, in their order.
		/// </summary>
		public int NumEvents
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return TouchGamepad_GetNumEvents(self);
			}
		}

		/// <summary>
		/// Valid indices are 0 to NumEvents - 1; the struct lives on this method's stack, the
		/// native call fills it through its address, and it is returned by value.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public unsafe TouchInfo GetEvent(int index)
		{
			TouchInfo touchInfo = new TouchInfo();
			TouchGamepad_GetEvent(self, index, (IntPtr)(&touchInfo));
			return touchInfo;
		}
	}
}
