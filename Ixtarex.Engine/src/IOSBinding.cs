using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// What the bindings of the native engine share: the strings it hands over.
	/// </summary>
	public static class IOSBinding
	{
		/// <summary>
		/// A string of the native side, which that side keeps (NativeUtils.PtrToString); null for a
		/// null pointer.
		/// </summary>
		public static string stringFromNative(IntPtr ptr)
		{
			return NativeUtils.PtrToString(ptr);
		}
	}
}
