/*
 * Declares an empty public DataUtilities class in UserInterface.Utilities.
 */
using Ixtarex;
using Ixtarex.Util;
using Game;
using Newtonsoft.Json;

namespace UserInterface.Utilities
{
	public class DataUtilities {
	}
}
