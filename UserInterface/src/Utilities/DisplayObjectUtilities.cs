/*
 * Declares an empty public DisplayObjectUtilities class in UserInterface.Utilities.
 */
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Utilities
{
	public class DisplayObjectUtilities {
	}
}
