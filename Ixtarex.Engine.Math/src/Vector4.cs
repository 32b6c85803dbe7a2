/*
 * Holds four floats at fixed offsets, so X, Y, Z and W fill 16 contiguous bytes in that order. The
 * operators and the object overload all route to the typed Equals, which compares each component
 * in turn, and the hash mixes the same four components. Every IFastAccess call throws.
 */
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
		[FieldOffset(0)]
		public float X;

		[FieldOffset(4)]
		public float Y;

		[FieldOffset(8)]
		public float Z;

		[FieldOffset(12)]
		public float W;

		/// <summary>
		/// Left at its default value, so all four components are 0.
		/// </summary>
		public static readonly Vector4 Zero;

		public static readonly Vector4 One = new Vector4(1f, 1f, 1f, 1f);

		/// <summary>
		/// This vector equals itself, because Equals compares components with float.Equals, which
		/// treats NaN as equal to NaN.
		/// </summary>
		public static readonly Vector4 NaN = new Vector4(float.NaN, float.NaN, float.NaN, float.NaN);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Vector4(float x, float y, float z, float w)
		{
			this.X = x;
			this.Y = y;
			this.Z = z;
			this.W = w;
		}

		/// <summary>
		/// The X, Y and Z of xyz, with w.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Vector4(Vector3 xyz, float w) : this(xyz.X, xyz.Y, xyz.Z, w)
		{
		}

		/// <summary>
		/// Set-only, like the indexers of Vector2 and Vector3. Indices other than 0 to 3 are ignored.
		/// </summary>
		public float this[int index]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				switch (index)
				{
					case 0: this.X = value; break;
					case 1: this.Y = value; break;
					case 2: this.Z = value; break;
					case 3: this.W = value; break;
				}
			}
		}

		public static bool operator ==(Vector4 a, Vector4 b) => a.Equals(b);
		public static bool operator !=(Vector4 a, Vector4 b) => !a.Equals(b);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Equals(Vector4 other)
		{
			// Using float.Equals rather than == makes NaN match NaN, so Equals stays reflexive.
			return this.X.Equals(other.X) && this.Y.Equals(other.Y) && this.Z.Equals(other.Z) && this.W.Equals(other.W);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object obj)
		{
			// Null or any other type gives false.
			return obj is Vector4 && this.Equals((Vector4)obj);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			// Multiplying by 397 before each XOR makes the order of the components count.
			return ((this.X.GetHashCode() * 397 ^ this.Y.GetHashCode()) * 397 ^ this.Z.GetHashCode()) * 397 ^ this.W.GetHashCode();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// Invariant culture keeps the decimal point a dot, so (1.5, 2, 3, 4) gives 1.5, 2, 3,
			// 4.
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}, {1}, {2}, {3}", this.X, this.Y, this.Z, this.W);
		}

		/// <summary>
		/// No member of a vector has a fast token, so every token is unknown.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			throw new FastAccessException(token);
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			// Reading fails the same way as writing, whatever the token and level.
			throw new FastAccessException(token);
		}
	}
}
