using Ixtarex.Aspects;
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public interface IColor
	{
		/// <summary>
		/// bytes carries no length, so the caller must size the buffer for pixelFormat.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		unsafe void ToBytes(PixelFormat pixelFormat, byte* bytes);
	}

	/// <summary>
	/// A colour packed as 0xAARRGGBB, one byte a channel. Float channels are read in [0, 1] and
	/// clamped there, so (1, 0, 1) and (255, 0, 255) both give magenta.
	/// </summary>
	[Serializable]
	public struct Color
	{
		public byte R;
		public byte G;
		public byte B;
		public byte A;

		public static readonly Color White = new Color(1f, 1f, 1f, 1f);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Color(float r, float g, float b, float a = 1f)
		{
			this.R = ToByte(r);
			this.G = ToByte(g);
			this.B = ToByte(b);
			this.A = ToByte(a);
		}

		/// <summary>
		/// The colour as 0xAARRGGBB: opaque red gives 0xFFFF0000.
		/// </summary>
		public uint Pack
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (uint)this.A << 24 | (uint)this.R << 16 | (uint)this.G << 8 | this.B; }
		}

		/// <summary>
		/// The channels from 0 to 1, in the order R, G, B, A.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public float[] ToArray()
		{
			return new float[] { this.R / 255f, this.G / 255f, this.B / 255f, this.A / 255f };
		}

		private static byte ToByte(float channel)
		{
			return (byte)System.Math.Round(Ixtarex.Engine.Math.Clamp(channel, 0f, 1f) * 255f);
		}

		public static implicit operator Color(uint argb)
		{
			return new Color { A = (byte)(argb >> 24), R = (byte)(argb >> 16), G = (byte)(argb >> 8), B = (byte)argb };
		}

		public static explicit operator uint(Color color) => color.Pack;

		/// <summary>
		/// Channel by channel product of two colours: white leaves a colour as it is.
		/// </summary>
		public static Color operator *(Color a, Color b)
		{
			return new Color(a.R * b.R / 65025f, a.G * b.G / 65025f, a.B * b.B / 65025f, a.A * b.A / 65025f);
		}

		public static bool operator ==(Color a, Color b) => a.Pack == b.Pack;

		public static bool operator !=(Color a, Color b) => a.Pack != b.Pack;

		public override bool Equals(object obj) => obj is Color color && color.Pack == Pack;

		public override int GetHashCode() => (int)Pack;

		/// <summary>
		/// The complementary colour: each of R, G and B becomes 255 minus itself; A is kept.
		/// </summary>
		public static Color operator ~(Color color)
		{
			return new Color { R = (byte)(255 - color.R), G = (byte)(255 - color.G), B = (byte)(255 - color.B), A = color.A };
		}
	}

	public enum PixelFormat
	{
		/// <summary>
		/// First member, so an unset PixelFormat equals Default.
		/// </summary>
		Default,
		R8G8B8A8,
		R8G8B8A8_SRGB,
		B8G8R8A8,
		B8G8R8X8,
		B8G8R8,
		R16F,
		RG16F,
		RGB16F,
		RGBA16F,
		RGBA32F,

		A2_BGR10,
		B10F_G11F_R11F,
		E5_BGR9,

		Unknown,

		/// <summary>
		/// The engine picks the format from the texture's data.
		/// </summary>
		Auto
	}
}
