using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Ixtarex.Util
{
    /// <summary>
    /// Reads what native code hands over into managed values.
    /// </summary>
    public static class MarshalToCSharp
    {
        /// <summary>
        /// A native array of string pointers that ends with a null pointer, as strings.
        /// </summary>
        public static string[] IntPtrToCSharpStringArray(IntPtr handle)
        {
            List<string> strings = new List<string>();
            for (IntPtr item; (item = Marshal.ReadIntPtr(handle, strings.Count * IntPtr.Size)) != IntPtr.Zero;)
                strings.Add(Marshal.PtrToStringAnsi(item));
            return strings.ToArray();
        }
    }
}
