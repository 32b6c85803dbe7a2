using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A copy of a struct in unmanaged memory: Native points at it for a native call, as long as the
	/// wrapper lives.
	/// </summary>
	public abstract class MarshalStruct<T> where T : struct
	{
		readonly IntPtr native;

		protected MarshalStruct(T value)
		{
			native = Marshal.AllocHGlobal(Marshal.SizeOf<T>());
			Marshal.StructureToPtr(value, native, false);
		}

		~MarshalStruct()
		{
			Marshal.FreeHGlobal(native);
		}

		public IntPtr Native { get { return native; } }
	}
}
