using System;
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
		/// Keeps a property's new value in its field; the VOs' write-only setters hand on here. A value
		/// given in the form the UI is sent (an enum as its int, a flag as 1 or 0) is turned back into
		/// the field's type.
		/// </summary>
		protected void SetVariable<T>(string name, object value, ref T field)
		{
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
