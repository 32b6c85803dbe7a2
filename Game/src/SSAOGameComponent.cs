/*
 * A post-process component listed under "Graphics/PostProcess/SSAO". It is built through the base
 * constructor with the name "SSAO". Its dispose, render, post-process and material-update methods,
 * and the setters of its three settings, have empty bodies.
 */
using Ixtarex.Engine;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace Game
{
    [Component("Graphics/PostProcess/SSAO", false)]
    internal class SSAOGameComponent : PostProcessComponent, IFastAccess
    {
        /// <summary>
        /// The pass reads the depth buffer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SSAOGameComponent()
            : base("SSAO", true)
        {
        }

        /// <summary>
        /// This override does not call the base Dispose, so no base cleanup runs through it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void disposeRenderTargets()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnRender(RenderInfo renderInfo)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateMaterial(RenderInfo renderInfo)
        {
        }

        /// <summary>
        /// Radius, ssaoEnabled and ssaoStrength have setters only. Callers can assign them, but
        /// nothing can read them back, and the setters store nothing.
        /// </summary>
        public float Radius
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public bool ssaoEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public float ssaoStrength
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
