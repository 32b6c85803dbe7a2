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
		}

		/// <summary>
		/// Sends a value under its name and keeps it in the property's field (the VOs' write-only setters hand on here). A value
		/// given in the form the UI is sent (an enum as its int, a flag as 1 or 0) is turned back into
		/// the field's type.
		/// </summary>
		protected void SetVariable<T>(string name, object value, ref T field)
		{
			variables[name] = value;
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
	}
	/** @} */ // end of group
}
/// \endcond
