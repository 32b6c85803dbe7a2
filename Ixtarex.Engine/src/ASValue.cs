/*
 * Wraps one value held by the native ActionScript player behind an integer handle, writing managed
 * data into it and reading it back. Writing goes through SetObject, which picks a typed setter by
 * the object's runtime type and recurses through lists, dictionaries and reflected members by
 * wrapping each item in a new ASValue under the same owner. ToObject goes the other way,
 * rebuilding arrays and dictionaries from element handles borrowed from this value. Every setter
 * and getter passes the handle in self to a native export, so the handle must be live before any
 * of them is called. Only values created through ConstructNative register CloseHandle, so only
 * they destroy their native value on Dispose.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Templates;
using Ixtarex.Util;
namespace Ixtarex.Engine
{
	/// <summary>
	/// What an ActionScript value holds (the player's numbering).
	/// </summary>
	public enum ASValueType
	{
		/// <summary>
		/// ASValue_GetInternalType returns this enum straight from native code, so each member's
		/// position (Undefined is 0, each next one 1 higher) must match the player's numbering;
		/// inserting or reordering members changes how ToObject reads every value.
		/// </summary>
		Undefined,
		Null,
		Bool,
		Int,
		UInt,
		Float,
		String,
		Array,
		Dictionary,
		Character,
		ManagedObject,
	}

	/// <summary>
	/// Implements INativeReference so other wrappers can reach the handle through the explicit
	/// Self, and IDisposable.Dispose runs the same code as the public Dispose.
	/// </summary>
	public class ASValue : IDisposable, INativeReference
	{
		/// <summary>
		/// Its native handle is passed to ASValue_Construct (0 when it is null), and every element
		/// wrapper made in SetArray, SetDictionary, SetDictionaryFromReflection and ToObject gets
		/// the same owner.
		/// </summary>
		private MenuComponent owner;

		/// <summary>
		/// Native handle passed first to every native call below; it is 0 before construction and
		/// after CloseHandle.
		/// </summary>
		[TemplateIgnore(true)]
		private nint self;

		/// <summary>
		/// Callbacks run by Dispose before Dispose2; ConstructNative adds CloseHandle here.
		/// </summary>
		private Action disposingHandler;

		/// <summary>
		/// When false, Dispose skips disposingHandler and leaves the native value alone; ToObject
		/// uses this for element handles it borrows from a parent array or dictionary.
		/// </summary>
		private bool autoDestroy;

		/// <summary>
		/// Set only after a completed Dispose, so a later call does nothing.
		/// </summary>
		private bool disposed;

		/// <summary>
		/// The _private exports take or return raw handles and pointers, which the public wrappers
		/// below supply from other ASValue, ASCharacter and ASManagedObject instances.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_Destruct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void ASValue_Destruct(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_Construct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern nint ASValue_Construct(nint owner);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_GetInternalType")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern ASValueType ASValue_GetInternalType(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_SetAsNull")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void ASValue_SetAsNull(nint self);

		/// <summary>
		/// Bools cross as a single byte (U1) in both directions, here and in ASValue_GetBool.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_SetBool")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void ASValue_SetBool(nint self, [MarshalAs(UnmanagedType.U1)] bool value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_GetBool")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool ASValue_GetBool(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_SetInt")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void ASValue_SetInt(nint self, int value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_GetInt")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int ASValue_GetInt(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_SetUInt")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void ASValue_SetUInt(nint self, uint value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_GetUInt")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern uint ASValue_GetUInt(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_SetFloat")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void ASValue_SetFloat(nint self, float value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_GetFloat")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float ASValue_GetFloat(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_SetString_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void ASValue_SetString_private(nint self, nint value);

		/// <summary>
		/// The second argument is the address of a pointer that the native side fills in; see
		/// GetString.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_GetString_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void ASValue_GetString_private(nint self, nint value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_SetAsArray")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void ASValue_SetAsArray(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_SetArrayElement_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void ASValue_SetArrayElement_private(nint self, int index, nint value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_GetArrayElement_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern nint ASValue_GetArrayElement_private(nint self, int index);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_GetArraySize")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int ASValue_GetArraySize(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_SetAsDictionary")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void ASValue_SetAsDictionary(nint self);

		/// <summary>
		/// Dictionary keys cross as LPStr null-terminated strings on the way in.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_SetDictionaryElement_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void ASValue_SetDictionaryElement_private(nint self, [MarshalAs(UnmanagedType.LPStr)] string key, nint value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_GetDictionaryElement_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern nint ASValue_GetDictionaryElement_private(nint self, [MarshalAs(UnmanagedType.LPStr)] string key);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_GetDictionaryKeyCount")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int ASValue_GetDictionaryKeyCount(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_GetDictionaryKey")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern nint ASValue_GetDictionaryKey(nint self, int index);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_SetCharacter_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void ASValue_SetCharacter_private(nint self, nint value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_GetCharacter_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern nint ASValue_GetCharacter_private(nint self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_SetManagedObject_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void ASValue_SetManagedObject_private(nint self, nint value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ASValue_GetManagedObject_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern nint ASValue_GetManagedObject_private(nint self);

		/// <summary>
		/// Creates a new native value under the owner's handle, or under 0 when owner is null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ASValue(MenuComponent owner)
		{
			this.owner = owner;
			ConstructNative(owner == null ? 0 : ((INativeReference)owner).Self);
		}

		/// <summary>
		/// Wraps an existing native handle without constructing one. ConstructNative is the only
		/// place that subscribes CloseHandle, so Dispose on a value made here calls no
		/// ASValue_Destruct, whatever autoDestroy is, unless a derived class adds to Disposing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ASValue(MenuComponent owner, nint nativeSelf, bool autoDestroy = true)
		{
			this.owner = owner;
			InitSelf(nativeSelf, autoDestroy);
		}

		/// <summary>
		/// Constructs a fresh native value and fills it through SetObject; every nested list item,
		/// dictionary entry and reflected member is converted this way.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ASValue(MenuComponent owner, object obj)
		{
			this.owner = owner;
			ConstructNative(owner == null ? 0 : ((INativeReference)owner).Self);
			SetObject(obj);
		}

		/// <summary>
		/// Stores element's handle at index i; element must not be null, since its self field is
		/// read directly.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetArrayElement(int i, ASValue element)
		{
			SetArrayElement_private(i, element.self);
		}

		/// <summary>
		/// Switches the value to an array, then converts each item with a new ASValue, so nested
		/// lists and dictionaries recurse; for the list [1, "a"], index 0 gets an Int value and
		/// index 1 a String value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetArray(IList value)
		{
			SetAsArray();
			for (int i = 0; i < value.Count; i++)
				SetArrayElement(i, new ASValue(owner, value[i]));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetDictionaryElement(string key, ASValue element)
		{
			SetDictionaryElement_private(key, element.self);
		}

		/// <summary>
		/// Keys pass through ToString, so the keys 1 and "1" both land on "1"; each value is
		/// converted through SetObject.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetDictionary(IDictionary value)
		{
			SetAsDictionary();
			foreach (DictionaryEntry entry in value)
				SetDictionaryElement(entry.Key.ToString(), new ASValue(owner, entry.Value));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetDictionaryFromReflection(object value, Type type = null)
		{
			// The public fields and properties of the object (or of the given type) by name.
			SetAsDictionary();
			// Passing type limits the members to those that type declares or inherits, such as a
			// base class; without it value must not be null, since GetType is called on it.
			type = type ?? value.GetType();
			foreach (System.Reflection.FieldInfo field in type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
				SetDictionaryElement(field.Name, new ASValue(owner, field.GetValue(value)));
			// Fields are written first, then properties.
			foreach (System.Reflection.PropertyInfo property in type.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
			{
				// Write-only properties and indexers are skipped, as GetValue would need a getter
				// or index arguments.
				if (property.CanRead && property.GetIndexParameters().Length == 0)
					SetDictionaryElement(property.Name, new ASValue(owner, property.GetValue(value)));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetCharacter(ASCharacter value)
		{
			// value must not be null; its handle is read through INativeReference.Self.
			SetCharacter_private(((INativeReference)value).Self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetManagedObject(object value)
		{
			// Wraps the object in a new ASManagedObject under the same owner and hands the player
			// that wrapper's handle; ToObject reads it back through ASManagedObject.Object.
			SetManagedObject_private(((INativeReference)new ASManagedObject(owner, value)).Self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetObject(object obj)
		{
			// Numbers, strings, lists and dictionaries are copied into the player; characters go
			// by reference; any other object stays managed and the player reads it through its
			// handle.
			switch (obj)
			{
				case null: SetAsNull(); break;
				case bool b: SetBool(b); break;
				case int i: SetInt(i); break;
				case uint u: SetUInt(u); break;
				case float f: SetFloat(f); break;
				// A double is narrowed to float, so 2.5 becomes 2.5f and digits beyond float
				// precision are lost; ToObject returns it as a float.
				case double d: SetFloat((float)d); break;
				case string str: SetString(str); break;
				case ASCharacter character: SetCharacter(character); break;
				// ASCharacter is matched before IDictionary, and IDictionary before IList, so a
				// type implementing both collection interfaces is sent as a dictionary.
				case IDictionary dictionary: SetDictionary(dictionary); break;
				case IList list: SetArray(list); break;
				// Types not listed, such as long, byte or decimal, end up here as managed objects.
				default: SetManagedObject(obj); break;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetString(string str)
		{
			// The UTF-8 buffer is freed in finally even if the native call throws, so the native
			// side can rely on it only during the call.
			nint value = Marshal.StringToCoTaskMemUTF8(str);
			try
			{
				SetString_private(value);
			}
			finally
			{
				Marshal.FreeCoTaskMem(value);
			}
		}

		/// <summary>
		/// Explicit implementation, so the handle is reached only through an INativeReference cast,
		/// as done above on owner, characters and managed objects.
		/// </summary>
		[TemplateIgnore(true)]
		nint INativeReference.Self
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return self; }
		}

		/// <summary>
		/// Derived classes add cleanup here; the handlers run only when autoDestroy is true.
		/// </summary>
		protected event Action Disposing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				disposingHandler += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				disposingHandler -= value;
			}
		}

		/// <summary>
		/// Sets the handle without subscribing CloseHandle; whoever calls this decides whether
		/// Dispose destroys it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(nint _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			// Zeroing self after destructing keeps a second CloseHandle from destroying the same
			// native value twice.
			if (self != 0)
			{
				ASValue_Destruct(self);
				self = 0;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Handlers run before Dispose2, and disposed is set only after both finish, so if a
			// handler throws, a later Dispose runs again.
			if (!disposed)
			{
				if (autoDestroy && disposingHandler != null)
					disposingHandler();
				Dispose2(true);
				disposed = true;
			}
		}

		/// <summary>
		/// Override point called once per completed Dispose, after the Disposing handlers, with
		/// disposing always true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative(nint owner)
		{
			// Skips construction when a handle is already set; otherwise constructs with
			// autoDestroy true and registers CloseHandle so Dispose destroys the value.
			if (self == 0)
			{
				InitSelf(ASValue_Construct(owner));
				Disposing += CloseHandle;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetAsNull()
		{
			ASValue_SetAsNull(self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetBool([MarshalAs(UnmanagedType.U1)] bool value)
		{
			ASValue_SetBool(self, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetInt(int value)
		{
			ASValue_SetInt(self, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetUInt(uint value)
		{
			ASValue_SetUInt(self, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetFloat(float value)
		{
			ASValue_SetFloat(self, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetString_private(nint value)
		{
			ASValue_SetString_private(self, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void GetString_private(nint value)
		{
			ASValue_GetString_private(self, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetAsArray()
		{
			ASValue_SetAsArray(self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetArrayElement_private(int index, nint value)
		{
			ASValue_SetArrayElement_private(self, index, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetAsDictionary()
		{
			ASValue_SetAsDictionary(self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetDictionaryElement_private(string key, nint value)
		{
			ASValue_SetDictionaryElement_private(self, key, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetCharacter_private(nint value)
		{
			ASValue_SetCharacter_private(self, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetManagedObject_private(nint value)
		{
			ASValue_SetManagedObject_private(self, value);
		}

		/// <summary>
		/// Asked from the native side on every read and never cached, so it reflects the last
		/// setter called.
		/// </summary>
		public ASValueType InternalType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return ASValue_GetInternalType(self); }
		}

		/// <summary>
		/// The value as the managed side reads it: a bool, int, uint, float or string; an object[]
		/// for an array, a Dictionary&lt;string, object&gt; for a dictionary, the ASCharacter of a
		/// character, the object itself for a managed one; null otherwise.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public object ToObject()
		{
			switch (InternalType)
			{
				case ASValueType.Bool:
					return ASValue_GetBool(self);
				case ASValueType.Int:
					return ASValue_GetInt(self);
				case ASValueType.UInt:
					return ASValue_GetUInt(self);
				case ASValueType.Float:
					return ASValue_GetFloat(self);
				case ASValueType.String:
					return GetString();
				// Element wrappers borrow handles with autoDestroy false, so they never destroy
				// elements this array holds; each converts recursively, so nested arrays become
				// nested object[].
				case ASValueType.Array:
					object[] array = new object[ASValue_GetArraySize(self)];
					for (int i = 0; i < array.Length; i++)
						array[i] = new ASValue(owner, ASValue_GetArrayElement_private(self, i), false).ToObject();
					return array;
				case ASValueType.Dictionary:
					var dictionary = new System.Collections.Generic.Dictionary<string, object>();
					// The key count is read again on each pass; each key is read as UTF-8 and then
					// used to look up its element.
					for (int i = 0; i < ASValue_GetDictionaryKeyCount(self); i++)
					{
						string key = Marshal.PtrToStringUTF8(ASValue_GetDictionaryKey(self, i));
						dictionary[key] = new ASValue(owner, ASValue_GetDictionaryElement_private(self, key), false).ToObject();
					}
					return dictionary;
				case ASValueType.Character:
					// Each call returns a new ASCharacter wrapper around the character's handle.
					return new ASCharacter(owner, ASValue_GetCharacter_private(self));
				case ASValueType.ManagedObject:
					return new ASManagedObject(owner, ASValue_GetManagedObject_private(self)).Object;
				// Undefined, Null and any type number outside the enum come back as null.
				default:
					return null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private unsafe string GetString()
		{
			// The native side writes a string pointer into this local; if it stays 0,
			// PtrToStringUTF8 returns null.
			nint value = 0;
			GetString_private((nint)(&value));
			return Marshal.PtrToStringUTF8(value);
		}
	}
}
