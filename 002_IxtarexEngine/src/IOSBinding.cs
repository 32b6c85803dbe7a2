using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// What the bindings of the native engine share: the strings it hands over.
	/// </summary>
	public static class IOSBinding
	{
		/// <summary>
		/// A string of the native side (UTF-8, which that side keeps); null for a null pointer.
		/// </summary>
		public static string stringFromNative(IntPtr ptr)
		{
			return Marshal.PtrToStringUTF8(ptr);
		}
	}
}
