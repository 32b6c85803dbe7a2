/*
 * Wraps one native object, reached through P/Invoke, for logging level starts, level ends and
 * custom events. The first read of Instance asks the native side for its object's pointer, builds
 * the single managed wrapper and stores that pointer through InitSelf. Every extern takes that
 * pointer as its first argument, so InitSelf has to run before any native call. IsInitialized asks
 * the native side directly on each read.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	public class Fabric : IDisposable, INativeReference
	{
		/// <summary>
		/// Cached wrapper; it stays null until Instance is first read and is then reused for the
		/// life of the process.
		/// </summary>
		private static Fabric _Instance;
		public static Fabric Instance
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get
			{
				// On the first read a wrapper is created and bound. Every later read skips this
				// block and returns the same object.
				if (_Instance == null)
				{
					// The pointer is fetched before the wrapper is constructed, so InitSelf can
					// store it straight away.
					nint _selfPointer = Fabric_GetInstancePtr();
					_Instance = new Fabric();
					// Passing true records autoDestroy on the wrapper, marking it as created
					// through the singleton path.
					_Instance.InitSelf(_selfPointer, true);
				}
				return _Instance;
			}
		}
		
		#region External
		/// <summary>
		/// "__Internal" resolves these symbols from code linked into the app itself rather than
		/// from a separate library. This is the form Mono uses for statically linked native code.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Fabric_Destruct(nint self);

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern nint Fabric_GetInstancePtr();

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Fabric_LogLevelStart(nint self, string key);

		/// <summary>
		/// The variants ending in 0 take the same arguments as their base form plus a JSON string
		/// of custom attributes. This matches the two overloads of each public logging method.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Fabric_LogLevelStart0(nint self, string key, string jsonCustomAttributes);

		/// <summary>
		/// U1 marshals the bool as a single byte, matching a one-byte native bool instead of the
		/// default four-byte BOOL.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Fabric_LogLevelEnd(nint self, string key, float score, [MarshalAs(UnmanagedType.U1)] bool success);

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Fabric_LogLevelEnd0(nint self, string key, float score, [MarshalAs(UnmanagedType.U1)] bool success, string jsonCustomAttributes);

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Fabric_LogCustomEvent(nint self, string key);

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Fabric_LogCustomEvent0(nint self, string key, string jsonCustomAttributes);


		/// <summary>
		/// Native code receives this delegate as a plain function pointer with no arguments and no
		/// result.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Fabric_SetFabricInitializedCallback(nint self, FabricInitializedFunc callback);
		
		/// <summary>
		/// The native result is read as one byte, where any nonzero value means true.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool Fabric_GetIsInitialized(nint self);
		#endregion

		#region Callbacks
		public delegate void FabricInitializedFunc();
		public delegate void OnInitializedDelegate();
		#endregion

		#region Fields
		OnInitializedDelegate m_OnInitialized;
		
		/// <summary>
		/// A static field stays reachable for the whole program. A delegate kept here therefore
		/// cannot be collected while native code still holds a pointer to it.
		/// </summary>
		private static FabricInitializedFunc FabricInitializedManagedFunc;
		#endregion

		#region Constructor
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		static Fabric()
		{
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private Fabric()
		{
		}
		#endregion

		#region Callback methods
		/// <summary>
		/// MonoPInvokeCallback lets ahead-of-time compilation build a native entry point for this
		/// method. That attribute requires the method to be static and to match the delegate type
		/// it names.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[MonoTouch.MonoPInvokeCallback(typeof(FabricInitializedFunc))]
		protected static void OnFabricInitialized_Native()
		{
		}
		#endregion

		#region Events
		public event OnInitializedDelegate OnInitialized
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}
		#endregion

		#region Disposing
		/// <summary>
		/// Native pointer passed as the first argument to every extern call. It is zero until
		/// InitSelf assigns it.
		/// </summary>
		[TemplateIgnore(true)]
		private nint self;

		[TemplateIgnore(true)]
		IntPtr INativeReference.Self
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get;
		}
		
		Action m_Disposing;
		bool autoDestroy;

		protected event Action Disposing
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			add
			{
			}

			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		/// <summary>
		/// Binds the wrapper to its native object. The Instance getter calls this right after
		/// construction.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
		}
		
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose() { }

 		bool disposed;

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
		}
		#endregion

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void LogLevelStart(string key)
		{
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void LogLevelStart(string key, string jsonCustomAttributes)
		{
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void LogLevelEnd(string key, float score, [MarshalAs(UnmanagedType.U1)] bool success)
		{
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void LogLevelEnd(string key, float score, [MarshalAs(UnmanagedType.U1)] bool success, string jsonCustomAttributes)
		{
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void LogCustomEvent(string key)
		{
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void LogCustomEvent(string key, string jsonCustomAttributes)
		{
		}


		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void SetFabricInitializedCallback(FabricInitializedFunc callback)
		{
		}
		
		public static IntPtr InstancePtr
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// Not cached: each read crosses into native code with the stored pointer.
		/// </summary>
		public bool IsInitialized
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get { return Fabric_GetIsInitialized(self); }
		}
	}
}
