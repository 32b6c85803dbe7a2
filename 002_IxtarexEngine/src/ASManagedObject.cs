using System;
using System.Security;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using system     = System;
using enum_      = System.Enum;
using System.Collections.Generic;

using MonoTouch;

using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Exposes a managed object to the native menu layer. Native code reads, writes and enumerates
	/// its members through the callbacks registered in ConstructClass.
	/// </summary>
	public class ASManagedObject : system.IDisposable, INativeReference
	{
		public delegate nint EnumeratorFunction(nint handle, string name);
		public delegate bool GetterFunction(nint handle, string name, nint value);
		public delegate bool SetterFunction(nint handle, string name, nint value);
		public delegate void OnHandleReleasedFunction(nint handle);

		/// <summary>
		/// Pairs the exposed managed object with the menu component it belongs to.
		/// </summary>
		struct Instance
		{
			public MenuComponent Owner;
			public object Object;
		}

		/// <summary>
		/// Keyed by native handle, so a callback that receives only a handle can find its managed
		/// object.
		/// </summary>
		static Dictionary<nint, Instance> instances;
		/// <summary>
		/// Delegates handed to native code must stay reachable for as long as native code may call
		/// them. Holding them in static fields keeps them alive.
		/// </summary>
		static GetterFunction GetMemberDelegate;
		static SetterFunction SetMemberDelegate;
		static OnHandleReleasedFunction OnHandleReleasedDelegate;
		static EnumeratorFunction EnumerateMemberDelegate;

		[TemplateIgnore(true)]
		nint self;
		
		system.Action disposingHandlers;
		bool autoDestroy;
		bool disposed;

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void ASManagedObject_Destruct(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void ASManagedObject_ConstructClass(GetterFunction getter, SetterFunction setter, EnumeratorFunction enumerator, OnHandleReleasedFunction onHandleReleased);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern nint ASManagedObject_Construct(nint menu);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern nint ASManagedObject_GetHandle_private(nint self);

		/// <summary>
		/// Runs once, before the first use of the type.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static ASManagedObject()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ASManagedObject(MenuComponent owner, object value)
		{
		}

		/// <summary>
		/// Adopts an existing native handle instead of wrapping a managed value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ASManagedObject(MenuComponent owner, nint nativeSelf)
		{
		}

		public object Object { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Native code can call back into managed code under Xamarin.iOS ahead-of-time compilation
		/// only through a static method carrying this attribute.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[MonoPInvokeCallback(typeof(OnHandleReleasedFunction))]
		static void OnHandleReleased(nint handle)
		{
		}

		[TemplateIgnore(true)]
		nint INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		protected event system.Action Disposing { [MethodImpl(MethodImplOptions.NoInlining)] add { } [MethodImpl(MethodImplOptions.NoInlining)] remove { } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(nint _self, bool autoDestroy = true)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void CloseHandle()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void system.IDisposable.Dispose()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ConstructClass(GetterFunction getter, SetterFunction setter, EnumeratorFunction enumerator, OnHandleReleasedFunction onHandleReleased)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative(nint menu)
		{
		}
	}
}
