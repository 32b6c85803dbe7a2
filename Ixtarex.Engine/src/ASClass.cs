/*
 * Wraps a native ActionScript class instance behind a handle, reading and writing its members
 * through calls into the host process and destroying the native object when disposed. The
 * constructor stores the handle through InitSelf and subscribes CloseHandle to the Disposing
 * event. Dispose later raises that event at most once, then calls the Dispose2 hook. Member values
 * pass through ASValue with the owning MenuComponent, and every native call uses the current
 * handle, which is zero after CloseHandle runs.
 */
using System;
using System.Security;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using system     = System;
using enum_      = System.Enum;
using MonoTouch;

using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	public class ASClass : system.IDisposable, INativeReference
	{
		/// <summary>
		/// Menu handed to every ASValue created for member reads and writes.
		/// </summary>
		MenuComponent owner;
		/// <summary>
		/// Multicast list behind the Disposing event; Dispose invokes it only when autoDestroy is
		/// true.
		/// </summary>
		system.Action disposingHandlers;
		bool autoDestroy;
		bool disposed;

		/// <summary>
		/// Native handle passed to every extern call; set by InitSelf and reset to zero by
		/// CloseHandle.
		/// </summary>
		[TemplateIgnore(true)] nint self;
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void ASClass_Destruct(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern nint ASClass_GetMember_private(nint self, string name);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern void ASClass_SetMember_private(nint self, string name, nint value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern nint ASClass_InvokeMethod_private(nint self, string methodName, nint arguments);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern int ASClass_GetMembersCount_private(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static extern nint ASClass_GetMemberName_private(nint self, int index);

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal ASClass(MenuComponent owner, nint nativeSelf)
		{
			this.owner = owner;
			// InitSelf runs with its default, so autoDestroy is true and Dispose will reach
			// CloseHandle through this subscription.
			InitSelf(nativeSelf);
			Disposing += CloseHandle;
		}

		/// <summary>
		/// The ActionScript member of the class, read as the managed side reads values.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public object GetMember(string name)
		{
			return new ASValue(owner, ASClass_GetMember_private(self, name), false).ToObject();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetMember(string name, object value)
		{
			// The value is wrapped in a new ASValue first, so the native setter receives a native
			// handle rather than a managed object.
			SetMember_private(name, ((INativeReference)new ASValue(owner, value)).Self);
		}

		[TemplateIgnore(true)]
		nint INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get { return self; } }

		protected event system.Action Disposing { [MethodImpl(MethodImplOptions.NoInlining)] add { disposingHandlers += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { disposingHandlers -= value; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(nint _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void CloseHandle()
		{
			// Clearing the handle after destruction makes a second call a no-op.
			if (self != 0)
			{
				ASClass_Destruct(self);
				self = 0;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void system.IDisposable.Dispose()
		{
			Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// The flag makes Dispose idempotent: the handlers and Dispose2 run at most once.
			if (!disposed)
			{
				// With autoDestroy false the handlers are skipped and the native object stays
				// alive, but Dispose2 and the flag still apply.
				if (autoDestroy && disposingHandlers != null)
					disposingHandlers();
				Dispose2(true);
				disposed = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
		}

		/// <summary>
		/// Lets subclasses pass a native value handle directly, without wrapping it in ASValue.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetMember_private(string name, nint value)
		{
			ASClass_SetMember_private(self, name, value);
		}
	}
}
