using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The render-layer flags of a mesh, as native code keeps them: one bit a flag. A copy is
    /// changed on its own; it is handed back through MeshComponent.RenderLayer.
    /// </summary>
    public struct RenderLayer
    {
        private const int StencilOutlineCompositingLightMap = 1;
        private const int WriteStencilOutlineCompositingBit = 2;

        public int Flags { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RenderLayer(int flags)
        {
            Flags = flags;
        }

        /// <summary>
        /// The mesh takes part in the lightmap's stencil outline compositing.
        /// </summary>
        public bool EnableStencilOutlineCompositingLightMap
        {
            get { return (Flags & StencilOutlineCompositingLightMap) != 0; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Flags = value ? Flags | StencilOutlineCompositingLightMap : Flags & ~StencilOutlineCompositingLightMap; }
        }

        /// <summary>
        /// The mesh writes the stencil bit that the outline compositing reads.
        /// </summary>
        public bool EnableWriteStencilOutlineCompositingBit
        {
            get { return (Flags & WriteStencilOutlineCompositingBit) != 0; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Flags = value ? Flags | WriteStencilOutlineCompositingBit : Flags & ~WriteStencilOutlineCompositingBit; }
        }
    }
}
