using Ixtarex.Aspects;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	[StructLayout(LayoutKind.Explicit)]
	[FastAccess]
	public partial struct Vector4 : IEquatable<Vector4>, IFastAccess
	{
		/// <summary>
		/// Explicit offsets pin X, Y, Z and W to bytes 0, 4, 8 and 12, making 16 bytes in that
		/// order.
		/// </summary>
		[FieldOffset(0)]
		public float X;

		[FieldOffset(4)]
		public float Y;

		[FieldOffset(8)]
		public float Z;

		[FieldOffset(12)]
		public float W;

		public static readonly Vector4 Zero;

		public static readonly Vector4 One;

		public static readonly Vector4 NaN;
	}
}
