using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The engine's drawing device as post processes use it: a stack of render targets that draws
    /// go to, and full-screen draws of a source target through a material pass.
    /// </summary>
    public class GraphicsDevice
    {
        [DllImport("__Internal", EntryPoint = "GraphicsDevice_PushRenderTarget", CallingConvention = CallingConvention.Cdecl)]
        private static extern void GraphicsDevice_PushRenderTarget(IntPtr texture);

        [DllImport("__Internal", EntryPoint = "GraphicsDevice_PopRenderTarget", CallingConvention = CallingConvention.Cdecl)]
        private static extern void GraphicsDevice_PopRenderTarget();

        [DllImport("__Internal", EntryPoint = "GraphicsDevice_PostProcess", CallingConvention = CallingConvention.Cdecl)]
        private static extern void GraphicsDevice_PostProcess(IntPtr sourceTexture, IntPtr material, int pass);

        [DllImport("__Internal", EntryPoint = "GraphicsDevice_ContextRestore", CallingConvention = CallingConvention.Cdecl)]
        private static extern void GraphicsDevice_ContextRestore();

        /// <summary>
        /// The one device of the engine.
        /// </summary>
        public static GraphicsDevice Instance { get; } = new GraphicsDevice();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PushRenderTarget(RenderTarget target)
        {
            GraphicsDevice_PushRenderTarget(target.AttachedTexture.Handle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PopRenderTarget()
        {
            GraphicsDevice_PopRenderTarget();
        }

        /// <summary>
        /// Draws the source through one pass of the material into the current target.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PostProcess(RenderTarget source, Material material, int pass)
        {
            GraphicsDevice_PostProcess(source.AttachedTexture.Handle, material.Handle, pass);
        }

        /// <summary>
        /// Makes the device's context current again after the application got its focus back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ContextRestore()
        {
            GraphicsDevice_ContextRestore();
        }
    }
}
