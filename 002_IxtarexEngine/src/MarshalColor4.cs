using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A copy of a Color in unmanaged memory: Native points at it for a native call, as long as the
	/// wrapper lives.
	/// </summary>
	public sealed class MarshalColor4
	{
		readonly IntPtr native;

		public MarshalColor4(Color value)
		{
			native = Marshal.AllocHGlobal(Marshal.SizeOf<Color>());
			Marshal.StructureToPtr(value, native, false);
		}

		~MarshalColor4()
		{
			Marshal.FreeHGlobal(native);
		}

		public IntPtr Native { get { return native; } }
	}
}
