/*
 * Gives static access to a native key-value preference store through entry points resolved inside
 * the process ("__Internal"). Each read and write has a plain variant and a secure variant.
 * LoadPreferences and SavePreferences drive a reflection path: PreferenceComponents yields the
 * game's settings components whose class carries AppPreferencesClass, and every public property
 * marked AppPreferencesProperty is matched to its key. IsSecure picks the secure store for flagged
 * text-box properties. Values go to the bool, int or float entry points by type, and any other
 * type travels as a string formatted and parsed with the invariant culture.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine {
	/**
 	* Use this class to save and get data
 	*/
	public class AppPreferences: IDisposable, INativeReference {
		protected event Action Disposing {
			[MethodImpl(MethodImplOptions.NoInlining)] add {}
			[MethodImpl(MethodImplOptions.NoInlining)] remove {}
		}

		[TemplateIgnore(true)]
		nint INativeReference.Self {
			[MethodImpl(MethodImplOptions.NoInlining)] get;
		}

		[DllImport("__Internal", EntryPoint= "AppPreferences_Destruct", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] private static extern void AppPreferences_Destruct(nint self);

		/// <summary>
		/// The bool comes back as one byte (U1) to match the native bool, rather than the four-byte
		/// BOOL that bool marshalling uses by default.
		/// </summary>
		[DllImport("__Internal", EntryPoint= "AppPreferences_PreferenceExists", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] [return : MarshalAs(UnmanagedType.U1)] private static extern bool AppPreferences_PreferenceExists(string key);

		/// <summary>
		/// The string comes back as a raw pointer instead of a marshalled string, so callers copy
		/// it with Marshal.PtrToStringAnsi and the marshaller does not take ownership of the native
		/// buffer.
		/// </summary>
		[DllImport("__Internal", EntryPoint= "AppPreferences_GetPreferenceAsString", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] private static extern nint AppPreferences_GetPreferenceAsString(string key, string defaultValue);

		[DllImport("__Internal", EntryPoint= "AppPreferences_GetPreferenceAsInt", CallingConvention= CallingConvention.Cdecl)]
		
		[MethodImpl(MethodImplOptions.NoInlining)] private static extern int AppPreferences_GetPreferenceAsInt(string key, int defaultValue);

		[DllImport("__Internal", EntryPoint= "AppPreferences_GetPreferenceAsFloat", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] private static extern float AppPreferences_GetPreferenceAsFloat(string key, float defaultValue);

		[DllImport("__Internal", EntryPoint= "AppPreferences_GetPreferenceAsBool", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] [return : MarshalAs(UnmanagedType.U1)] private static extern bool AppPreferences_GetPreferenceAsBool(string key, [MarshalAs(UnmanagedType.U1)] bool defaultValue);

		/// <summary>
		/// The suffixes on the entry point names pick the value type: none for bool, 0 for int, 1
		/// for float and 2 for string. The public SetPreference overloads map onto them by
		/// parameter type.
		/// </summary>
		[DllImport("__Internal", EntryPoint= "AppPreferences_SetPreference", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] private static extern void AppPreferences_SetPreference(string key, [MarshalAs(UnmanagedType.U1)] bool defaultValue);

		[DllImport("__Internal", EntryPoint= "AppPreferences_SetPreference0", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] private static extern void AppPreferences_SetPreference0(string key, int defaultValue);

		[DllImport("__Internal", EntryPoint= "AppPreferences_SetPreference1", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] private static extern void AppPreferences_SetPreference1(string key, float defaultValue);

		[DllImport("__Internal", EntryPoint= "AppPreferences_SetPreference2", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] private static extern void AppPreferences_SetPreference2(string key, string defaultValue);

		/// <summary>
		/// These are the secure counterparts of the plain getters and setters, and they return
		/// strings as pointers in the same way. IsSecure decides which family the reflection path
		/// uses.
		/// </summary>
		[DllImport("__Internal", EntryPoint= "AppPreferences_GetSecurePreferenceAsString", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] private static extern nint AppPreferences_GetSecurePreferenceAsString(string key, string defaultValue);

		[DllImport("__Internal", EntryPoint= "AppPreferences_GetSecurePreferenceAsInt", CallingConvention= CallingConvention.Cdecl)]
		
		[MethodImpl(MethodImplOptions.NoInlining)] private static extern int AppPreferences_GetSecurePreferenceAsInt(string key, int defaultValue);

		[DllImport("__Internal", EntryPoint= "AppPreferences_GetSecurePreferenceAsFloat", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] private static extern float AppPreferences_GetSecurePreferenceAsFloat(string key, float defaultValue);

		[DllImport("__Internal", EntryPoint= "AppPreferences_GetSecurePreferenceAsBool", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] [return : MarshalAs(UnmanagedType.U1)] private static extern bool AppPreferences_GetSecurePreferenceAsBool(string key, [MarshalAs(UnmanagedType.U1)] bool defaultValue);

		[DllImport("__Internal", EntryPoint= "AppPreferences_SetSecurePreference", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] private static extern void AppPreferences_SetSecurePreference(string key, [MarshalAs(UnmanagedType.U1)] bool defaultValue);

		[DllImport("__Internal", EntryPoint= "AppPreferences_SetSecurePreference0", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] private static extern void AppPreferences_SetSecurePreference0(string key, int defaultValue);

		[DllImport("__Internal", EntryPoint= "AppPreferences_SetSecurePreference1", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] private static extern void AppPreferences_SetSecurePreference1(string key, float defaultValue);

		[DllImport("__Internal", EntryPoint= "AppPreferences_SetSecurePreference2", CallingConvention= CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)] private static extern void AppPreferences_SetSecurePreference2(string key, string defaultValue);

		[TemplateIgnore(true)]
		private nint self;

		private Action disposingHandlers;

		private bool autoDestroy;

		private bool disposed;

		[MethodImpl(MethodImplOptions.NoInlining)]
		static AppPreferences() {}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void GameApplication_AppResumed() {}

		/// <summary>
		/// Copies stored values into the settings components, and keys never saved leave their
		/// property untouched. GameApplication.Instance.Settings must already be set up, because
		/// PreferenceComponents reads it on every call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LoadPreferences() {
			foreach (AbstractSettingsComponent comp in PreferenceComponents()) {
				// GetProperties with no flags returns public instance and static properties, so
				// non-public properties are never loaded or saved even if they carry the
				// attribute.
				foreach (PropertyInfo property in comp.GetType().GetProperties()) {
					// Only the component's type is passed on, and LoadProperty looks the component
					// up again from it.
					if (property.GetCustomAttribute<AppPreferencesPropertyAttribute>() != null)
						LoadProperty(comp.GetType(), property);
				}
			}
		}

		/// <summary>
		/// Writes every marked property of every preference component to the native store, using
		/// the same keys LoadPreferences reads back.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SavePreferences() {
			foreach (AbstractSettingsComponent comp in PreferenceComponents()) {
				foreach (PropertyInfo property in comp.GetType().GetProperties()) {
					if (property.GetCustomAttribute<AppPreferencesPropertyAttribute>() != null)
						SaveProperty(comp, comp.GetType(), property);
				}
			}
		}

		/// <summary>
		/// The settings components of the game definition whose class carries AppPreferencesClass.
		/// </summary>
		private static System.Collections.Generic.IEnumerable<AbstractSettingsComponent> PreferenceComponents() {
			// This is a lazy iterator, so Components is read anew on each enumeration;
			// LoadProperty enumerates it once per property.
			foreach (Component comp in GameApplication.Instance.Settings.Components) {
				if (comp is AbstractSettingsComponent && comp.GetType().GetCustomAttribute<AppPreferencesClassAttribute>() != null)
					yield return (AbstractSettingsComponent)comp;
			}
		}

		/// <summary>
		/// Only properties carrying AppPreferencesTextBoxProperty with IsSecure set go to the
		/// secure store, and every other property uses the plain store.
		/// </summary>
		private static bool IsSecure(PropertyInfo property) {
			var textBox = property.GetCustomAttribute<AppPreferencesTextBoxPropertyAttribute>();
			return textBox != null && textBox.IsSecure;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void SaveProperty(AbstractSettingsComponent comp, Type classType, PropertyInfo property) {
			// The attribute is always present here, because both callers filter on it before
			// calling.
			string key = property.GetCustomAttribute<AppPreferencesPropertyAttribute>().Key;
			bool secure = IsSecure(property);
			// Branches on the boxed runtime value, not the declared type, so an int held in an
			// object-typed property is saved through the int entry point.
			object value = property.GetValue(comp);
			if (value is bool) {
				if (secure) SetSecurePreference(key, (bool)value); else SetPreference(key, (bool)value);
			} else if (value is int) {
				if (secure) SetSecurePreference(key, (int)value); else SetPreference(key, (int)value);
			} else if (value is float) {
				if (secure) SetSecurePreference(key, (float)value); else SetPreference(key, (float)value);
			} else {
				// Every other value, such as doubles, enums and strings, is stored as
				// invariant-culture text, so the double 2.5 becomes "2.5" on every device locale.
				// A null value becomes an empty string.
				if (secure) SetSecurePreference(key, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)); else SetPreference(key, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void LoadProperty(Type classType, PropertyInfo property) {
			string key = property.GetCustomAttribute<AppPreferencesPropertyAttribute>().Key;
			// A key the store reports as never saved leaves the property at its current value, and
			// the component lookup is skipped.
			if (!AppPreferences_PreferenceExists(key))
				return;
			bool secure = IsSecure(property);
			// Takes the first preference component whose runtime type equals classType, and First
			// throws InvalidOperationException if none matches.
			Component comp = System.Linq.Enumerable.First(PreferenceComponents(), c => c.GetType() == classType);
			// The current value is the fallback handed to the bool, int and float reads below.
			object current = property.GetValue(comp);
			object value;
			// Unlike SaveProperty, this branches on the declared property type, so a nullable or
			// object-typed property falls through to the string path.
			if (property.PropertyType == typeof(bool))
				value = secure ? AppPreferences_GetSecurePreferenceAsBool(key, (bool)current) : AppPreferences_GetPreferenceAsBool(key, (bool)current);
			else if (property.PropertyType == typeof(int))
				value = secure ? AppPreferences_GetSecurePreferenceAsInt(key, (int)current) : AppPreferences_GetPreferenceAsInt(key, (int)current);
			else if (property.PropertyType == typeof(float))
				value = secure ? AppPreferences_GetSecurePreferenceAsFloat(key, (float)current) : AppPreferences_GetPreferenceAsFloat(key, (float)current);
			else {
				// The fallback here is null, and Marshal.PtrToStringAnsi returns null when it is
				// given a zero pointer.
				string text = Marshal.PtrToStringAnsi(secure ? AppPreferences_GetSecurePreferenceAsString(key, null) : AppPreferences_GetPreferenceAsString(key, null));
				// Parses with the invariant culture to match how SaveProperty wrote the text, so
				// "2.5" becomes the double 2.5. Text that does not fit the property type makes
				// ChangeType throw.
				value = Convert.ChangeType(text, property.PropertyType, System.Globalization.CultureInfo.InvariantCulture);
			}
			// SetValue needs a setter, so a marked property that is read-only makes this call
			// throw.
			property.SetValue(comp, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(nint _self, bool autoDestroy= true) {}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle() {}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose() {}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose() {}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing) {}

		/**
		 * Saves a key
		 * @param key Key name
		 * @param defaultValue Value to be saved
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetPreference(string key, [MarshalAs(UnmanagedType.U1)] bool defaultValue) {
			AppPreferences_SetPreference(key, defaultValue);
		}

		/**
		 * Saves a key
		 * @param key Key name
		 * @param defaultValue Value to be saved
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetPreference(string key, int defaultValue) {
			AppPreferences_SetPreference0(key, defaultValue);
		}

		/**
		 * Saves a key
		 * @param key Key name
		 * @param defaultValue Value to be saved
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetPreference(string key, float defaultValue) {
			AppPreferences_SetPreference1(key, defaultValue);
		}

		/**
		 * Saves a key
		 * @param key Key name
		 * @param defaultValue Value to be saved
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetPreference(string key, string defaultValue) {
			AppPreferences_SetPreference2(key, defaultValue);
		}

		/**
		 * Reads a key
		 * @param key Key name
		 * @param defaultValue Value given when the key is not saved
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetPreference(string key, string defaultValue) {
			// The native string is copied into a managed string, and a zero pointer gives null.
			return Marshal.PtrToStringAnsi(AppPreferences_GetPreferenceAsString(key, defaultValue));
		}

		/**
		 * Reads a key saved as a bool
		 * @param key Key name
		 * @param defaultValue Value given when the key is not saved
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetPreference(string key, [MarshalAs(UnmanagedType.U1)] bool defaultValue) {
			// Only bool and string reads are public, and int and float values are read back only
			// through LoadProperty.
			return AppPreferences_GetPreferenceAsBool(key, defaultValue);
		}

		/**
		 * Saves a key
		 * @param key Key name
		 * @param defaultValue Value to be saved
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetSecurePreference(string key, [MarshalAs(UnmanagedType.U1)] bool defaultValue) {
			// The secure setters mirror the plain ones one for one, and only LoadProperty reads
			// secure values back.
			AppPreferences_SetSecurePreference(key, defaultValue);
		}

		/**
		 * Saves a key
		 * @param key Key name
		 * @param defaultValue Value to be saved
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetSecurePreference(string key, int defaultValue) {
			AppPreferences_SetSecurePreference0(key, defaultValue);
		}

		/**
		 * Saves a key
		 * @param key Key name
		 * @param defaultValue Value to be saved
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetSecurePreference(string key, float defaultValue) {
			AppPreferences_SetSecurePreference1(key, defaultValue);
		}

		/**
		 * Saves a key
		 * @param key Key name
		 * @param defaultValue Value to be saved
		 */
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetSecurePreference(string key, string defaultValue) {
			AppPreferences_SetSecurePreference2(key, defaultValue);
		}

	} //class AppPreferences

} //namespace Ixtarex.Engine
