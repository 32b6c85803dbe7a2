using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System.ComponentModel;
using UserInterface.Managers;

namespace UserInterface.Bridges
{
    /// \addtogroup UserInterface
    /// @{

	[TypeConverter(typeof(ExpandableObjectConverter))]
	public abstract class VariableObject
	{
		/// <summary>
		/// The class is abstract, so this constructor runs only while building a subclass instance.
		/// </summary>
		public VariableObject()
		{
		}

		/// <summary>
		/// The root the VO reads the game from.
		/// </summary>
		protected RootManager root;

		public VariableObject(RootManager root)
		{
			this.root = root;
		}

		/// <summary>
		/// The values the VO's setters sent, by name.
		/// </summary>
		private readonly Dictionary<string, object> variables = new Dictionary<string, object>();

		/// <summary>
		/// The value last sent under that name, or null when none was.
		/// </summary>
		public object GetVariable(string name)
		{
			variables.TryGetValue(name, out object value);
			return value;
		}

		/// <summary>
		/// Sends a value under its name; the setter has already kept it in its field.
		/// </summary>
		protected void Set<T>(string name, T value)
		{
			variables[name] = value;
			VariableChanged(name, value);
		}

		/// <summary>
		/// Runs after a value was sent under its name (a VO waiting for a value hears it here).
		/// </summary>
		protected virtual void VariableChanged(string name, object value)
		{
		}

		/// <summary>
		/// Sends a value under its name and keeps it in the property's field (the VOs' write-only setters hand on here). A value
		/// given in the form the UI is sent (an enum as its int, a flag as 1 or 0) is turned back into
		/// the field's type.
		/// </summary>
		protected void SetVariable<T>(string name, object value, ref T field)
		{
			variables[name] = value;
			VariableChanged(name, value);
			Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			field = value == null ? default(T) : value is T same ? same : (T)(type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type));
		}

		/// <summary>
		/// The same as SetVariable, with the field before the value.
		/// </summary>
		protected void Set<T>(string name, ref T field, T value)
		{
			SetVariable(name, value, ref field);
		}

		/// <summary>
		/// Sends a value under its name, also from outside the VO (a parent VO passing its ID, icon or
		/// lock state on to a child).
		/// </summary>
		public void FireVariableChangedEvent<T>(string name, T value)
		{
			Set(name, value);
		}

		/// <summary>
		/// Sends the value under the name of the property whose setter calls this.
		/// </summary>
		protected void FireVariableChangedEvent(object value, [System.Runtime.CompilerServices.CallerMemberName] string name = null)
		{
			Set(name, value);
		}

		/// <summary>
		/// Keeps the value in the property's field and sends it under the property's name.
		/// </summary>
		protected void FireVariableChangedEvent<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string name = null)
		{
			SetVariable(name, value, ref field);
		}

		/// <summary>
		/// Calls back with the value sent under that name when one of that type was; else does nothing.
		/// </summary>
		public bool TryGetData<T>(string name, Action<T> callback)
		{
			object value;
			if (!variables.TryGetValue(name, out value) || !(value is T))
				return false;
			callback((T)value);
			return true;
		}

		public bool TryGetIntData(string name, Action<int> callback)
		{
			return TryGetData(name, callback);
		}

		public bool TryGetStringData(string name, Action<string> callback)
		{
			return TryGetData(name, callback);
		}

		public bool TryGetListData(string name, Action<List<string>> callback)
		{
			return TryGetData(name, callback);
		}

		public bool TryGetGearData(string name, Action<Game.GearInstance> callback)
		{
			return TryGetData(name, callback);
		}

		public bool TryGetOutfitData(string name, Action<Game.OutfitData> callback)
		{
			return TryGetData(name, callback);
		}

		/// <summary>
		/// Calls back with every value sent so far, by name.
		/// </summary>
		public void BroadcastVariableChangedEvent(Action<List<KeyValuePair<string, object>>> callback)
		{
			callback(new List<KeyValuePair<string, object>>(variables));
		}
	}
	/** @} */ // end of group
}
/// \endcond
