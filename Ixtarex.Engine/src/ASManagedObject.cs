/*
 * Exposes arbitrary managed objects to the native player as ActionScript objects whose members are
 * resolved by reflection. The static constructor registers four callbacks with native code once.
 * After that, the player calls GetMember, SetMember and EnumerateMember with a handle, and the
 * shared instances dictionary maps that handle to the managed object and its owning menu. Building
 * a wrapper from a managed value constructs the native object and records it under the handle the
 * player reports, while wrapping a native pointer only looks the object up. OnHandleReleased drops
 * the entry, and only wrappers built through ConstructNative destroy their native object on
 * Dispose.
 */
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
	public class ASManagedObject : system.IDisposable, INativeReference
	{
		/// <summary>
		/// Signatures of the callbacks the native side invokes; handle identifies the managed
		/// instance, and value is a native value slot to fill or read.
		/// </summary>
		public delegate nint EnumeratorFunction(nint handle, string name);
		public delegate bool GetterFunction(nint handle, string name, nint value);
		public delegate bool SetterFunction(nint handle, string name, nint value);
		public delegate void OnHandleReleasedFunction(nint handle);

		/// <summary>
		/// Entry kept per native handle: the object whose members are reflected and the menu used
		/// to marshal values for it.
		/// </summary>
		struct Instance
		{
			public MenuComponent Owner;
			public object Object;
		}

		/// <summary>
		/// Static because the callbacks receive only a handle and must find the managed object from
		/// it.
		/// </summary>
		static Dictionary<nint, Instance> instances;
		/// <summary>
		/// Delegates held in static fields stay reachable while native code holds the function
		/// pointers made from them; a collected delegate would leave those pointers dangling.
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

		[MethodImpl(MethodImplOptions.NoInlining)]
		static ASManagedObject()
		{
			instances = new Dictionary<nint, Instance>();
			GetMemberDelegate = GetMember;
			SetMemberDelegate = SetMember;
			EnumerateMemberDelegate = EnumerateMember;
			OnHandleReleasedDelegate = OnHandleReleased;
			// A static constructor runs once before the type is first used, so every later
			// instance shares this single registration.
			ConstructClass(GetMemberDelegate, SetMemberDelegate, EnumerateMemberDelegate, OnHandleReleasedDelegate);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ASManagedObject(MenuComponent owner, object value)
		{
			Object = value;
			// A null owner becomes a zero menu handle.
			ConstructNative(owner == null ? 0 : ((INativeReference)owner).Self);
			// Keyed by the handle the player reports for the new native object, the same value the
			// callbacks later receive.
			instances[ASManagedObject_GetHandle_private(self)] = new Instance { Owner = owner, Object = value };
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ASManagedObject(MenuComponent owner, nint nativeSelf)
		{
			// autoDestroy is false and CloseHandle is never subscribed, so disposing this wrapper
			// leaves the native object alive.
			InitSelf(nativeSelf, false);
			// Object is null when the handle was never registered or has already been released.
			Object = instances.TryGetValue(ASManagedObject_GetHandle_private(self), out Instance instance) ? instance.Object : null;
		}

		public object Object { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// The player reads a member of the object: its public field or property of that name,
		/// written into the player's value. False when the object has no such member.
		/// </summary>
		[MonoPInvokeCallback(typeof(GetterFunction))]
		static bool GetMember(nint handle, string name, nint value)
		{
			// False for an unknown handle or a name matching no readable property and no field;
			// the value slot is then left untouched.
			if (!instances.TryGetValue(handle, out Instance instance) || !TryGetMember(instance.Object, name, out object member))
				return false;
			new ASValue(instance.Owner, value, false).SetObject(member);
			return true;
		}

		/// <summary>
		/// The player writes a member of the object, converted to the member's type.
		/// </summary>
		[MonoPInvokeCallback(typeof(SetterFunction))]
		static bool SetMember(nint handle, string name, nint value)
		{
			if (!instances.TryGetValue(handle, out Instance instance))
				return false;
			object converted = new ASValue(instance.Owner, value, false).ToObject();
			System.Type type = instance.Object.GetType();
			System.Reflection.PropertyInfo property = type.GetProperty(name);
			System.Reflection.FieldInfo field = type.GetField(name);
			// A writable property takes precedence over a field; a read-only property falls
			// through to the field lookup, and with no field the call returns false.
			if (property != null && property.CanWrite)
				property.SetValue(instance.Object, Convert(converted, property.PropertyType));
			else if (field != null)
				field.SetValue(instance.Object, Convert(converted, field.FieldType));
			else
				return false;
			return true;
		}

		/// <summary>
		/// The member after the one named (the first for null), as a string the player copies;
		/// zero past the last.
		/// </summary>
		[MonoPInvokeCallback(typeof(EnumeratorFunction))]
		static nint EnumerateMember(nint handle, string name)
		{
			if (!instances.TryGetValue(handle, out Instance instance))
				return 0;
			List<string> names = new List<string>();
			// GetMembers returns only public members; methods, events and indexed properties are
			// skipped, and the list is rebuilt on every call.
			foreach (System.Reflection.MemberInfo member in instance.Object.GetType().GetMembers())
			{
				if (member is System.Reflection.FieldInfo || (member is System.Reflection.PropertyInfo p && p.GetIndexParameters().Length == 0))
					names.Add(member.Name);
			}
			// Example with names A, B, C: null yields index 0, so A; B gives 1 plus 1, so C; C
			// gives 3, past the end, so zero; an unknown name gives -1 plus 1 = 0, which the check
			// rejects because name is not null.
			int next = name == null ? 0 : names.IndexOf(name) + 1;
			if (next <= 0 && name != null || next >= names.Count)
				return 0;
			// The previous string is freed before the next is allocated, so a returned pointer is
			// valid only until the next enumeration call; freeing zero on the first call does
			// nothing.
			Marshal.FreeCoTaskMem(enumeratedName);
			enumeratedName = Marshal.StringToCoTaskMemUTF8(names[next]);
			return enumeratedName;
		}

		/// <summary>
		/// Single UTF-8 buffer shared by enumerations across all instances.
		/// </summary>
		static nint enumeratedName;

		static bool TryGetMember(object obj, string name, out object value)
		{
			System.Reflection.PropertyInfo property = obj.GetType().GetProperty(name);
			System.Reflection.FieldInfo field = obj.GetType().GetField(name);
			// Readable property first, then field; value is null when neither exists.
			value = property != null && property.CanRead ? property.GetValue(obj) : field?.GetValue(obj);
			return (property != null && property.CanRead) || field != null;
		}

		static object Convert(object value, System.Type type)
		{
			// Only IConvertible values headed for an IConvertible type are changed, e.g. a double
			// 3.0 for an int property becomes 3; anything else, including null, passes through as
			// is, and SetValue throws if the types then don't match.
			return value is IConvertible && typeof(IConvertible).IsAssignableFrom(type) ? System.Convert.ChangeType(value, type) : value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[MonoPInvokeCallback(typeof(OnHandleReleasedFunction))]
		static void OnHandleReleased(nint handle)
		{
			// After removal, later callbacks with this handle return false or zero.
			instances.Remove(handle);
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
			if (self != 0)
			{
				ASManagedObject_Destruct(self);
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
			if (!disposed)
			{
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

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ConstructClass(GetterFunction getter, SetterFunction setter, EnumeratorFunction enumerator, OnHandleReleasedFunction onHandleReleased)
		{
			ASManagedObject_ConstructClass(getter, setter, enumerator, onHandleReleased);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative(nint menu)
		{
			// The zero check keeps a second call from creating another native object or
			// subscribing CloseHandle twice.
			if (self == 0)
			{
				InitSelf(ASManagedObject_Construct(menu));
				Disposing += CloseHandle;
			}
		}
	}
}
