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
	}
	/** @} */ // end of group
}
/// \endcond
