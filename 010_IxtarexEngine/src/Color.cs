using Ixtarex.Aspects;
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

		Unknown
	}
}
