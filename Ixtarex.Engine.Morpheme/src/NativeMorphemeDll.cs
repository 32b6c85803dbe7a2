using System.Runtime.CompilerServices;

namespace Ixtarex.Engine {
	/// ************************************************************************************
	/// <summary>
	/// Static class containing constants for communicating with the native code.
	/// </summary>
	/// ************************************************************************************
	internal static class NativeMorpheme{
    /// <summary>
    /// "__Internal" makes P/Invoke look up symbols in the main executable, since iOS links native
    /// code statically.
    /// </summary>
    public const string DllName = "__Internal";
	}

	public class NativeMorphemeDll
	{


		public NativeMorphemeDll()
		{
		}
	}
}
