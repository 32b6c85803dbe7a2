using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Native copies of managed values, for the structs handed to native code.
    /// </summary>
    public static class AccessTools
    {
        /// <summary>
        /// An ANSI copy of the string in native memory; null gives IntPtr.Zero.
        /// </summary>
        public static IntPtr AllocString(string value)
        {
            return Marshal.StringToHGlobalAnsi(value);
        }

        /// <summary>
        /// A native copy of the struct.
        /// </summary>
        public static IntPtr AllocStruct<T>(T value) where T : struct
        {
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf<T>());
            Marshal.StructureToPtr(value, ptr, false);
            return ptr;
        }

        /// <summary>
        /// Frees the native memory the struct's pointer fields hold (the strings of AllocString).
        /// </summary>
        public static void FreeStruct<T>(T value) where T : struct
        {
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.FieldType != typeof(IntPtr))
                    continue;
                IntPtr pointer = (IntPtr)field.GetValue(value);
                if (pointer != IntPtr.Zero)
                    Marshal.FreeHGlobal(pointer);
            }
        }
    }
}
