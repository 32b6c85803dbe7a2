using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace UserInterface.Components
{
    /// \addtogroup UserInterface
    /// @{

    // -------------------------- Doxygen-1.8.16 type aliasing bug -------------------------

    /// A generic content container sprite component
    /**
    *	This container class is used to show a kind of 'bounding rectangle' around
    *	content objects on the stage. Useful for debugging display objects that use
    *	translated origin's, as the content rectangle is then independent of the
    *	inverted content object.
    */
	public class ContentContainer : global::Ixtarex.Engine.UI.Flash.Display.Sprite, IFastAccess
	{
        /// The setter for setting the content rectangle boundaries.
		public Rectangle? ContentBounds
		{
			// Nullable, so null is a distinct "no bounds" value, separate from an empty or
			// zero-sized rectangle.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public ContentContainer()
		{
		}

		/// <summary>
		/// Explicit IFastAccess implementation; it can be called only through an interface
		/// reference.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
	/** @} */ // end of group
}
/// \endcond
