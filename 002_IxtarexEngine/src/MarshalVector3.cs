using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A copy of a Vector3 in unmanaged memory: Native points at it for a native call, as long as the
	/// wrapper lives.
	/// </summary>
	public sealed class MarshalVector3
	{
		readonly IntPtr native;

		public MarshalVector3(Vector3 value)
		{
			native = Marshal.AllocHGlobal(Marshal.SizeOf<Vector3>());
			Marshal.StructureToPtr(value, native, false);
		}

		~MarshalVector3()
		{
			Marshal.FreeHGlobal(native);
		}

		public IntPtr Native { get { return native; } }
	}
}
