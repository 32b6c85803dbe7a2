/*
 * Declares an empty public Draw class in UserInterface.Utilities.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Utilities
{
	public class Draw
	{
	}
}
