using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The kinds of frame the engine's renderer draws a scene for.
	/// </summary>
	public enum FrameType
	{
		GBuffer,
		ShadowMap,
		Water,
		Reflections,
		Decal,
		DepthOnly
	}

	/// <summary>
	/// The engine's renderer as the managed side reads it.
	/// </summary>
	public static class Renderer
	{
		/// <summary>
		/// The kind of frame the renderer is drawing now.
		/// </summary>
		public static FrameType CurrentFrameType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (FrameType)Renderer_GetCurrentFrameType(); }
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern int Renderer_GetCurrentFrameType();
	}
}
