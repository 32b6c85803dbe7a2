/*
 * Draws a coloured vignette as a single-pass effect in the post-process chain. On pass 0, when it
 * is enabled and has a material and a target, it hands the vignette colour to the material as its
 * constant and draws the source through it. The material is loaded on start and disposed on
 * destroy.
 */
using System;
using Ixtarex.Util;
using Ixtarex.Sequences;
using Ixtarex.Engine;

namespace Game
{
    [KeepInHeadlessMode(false)]
    class VignettePostProcess : Component, IPostProcess, IDisposable
    {
        public static bool EnableVignette = true;

        [Scriptable]
        public bool VignetteEnabled { set; private get; }

        [EnabledIf("VignetteEnabled")]
        public int ProcessRenderLayer { set; private get; }

        [Scriptable]
        [EnabledIf("VignetteEnabled")]
        public float VignetteIntensity { set; private get; }

        [Scriptable]
        [EnabledIf("VignetteEnabled")]
        public float VignetteContrast { set; private get; }

        [Scriptable]
        [EnabledIf("VignetteEnabled")]
        public Color VignetteColor { set; private get; }

        public bool isPulsing;
        public bool PostProcessEnabled { get; private set; }

        public int PostProcessPassCount { get; private set; }

        public string RenderLayer { get; private set; }

        private Material mainMaterial;
        private float startIntensity;
        private float startContrast;

        public void PostProcess(RenderTarget source,
            RenderTarget target,
            RenderInfo renderInfo,
            int pass)
        {
            // Only pass 0 draws, matching the pass count of 1 set in the constructor.
            if (pass == 0)
            {
                // With the vignette off, no material or no target, the effect is not drawn.
                if (!VignetteEnabled || mainMaterial == null || target == null)
                {
                }
                else 
                {
                    mainMaterial.SetParameter("Source0", source.AttachedTexture);
                    // Colour bytes are scaled to the 0 to 1 range; an R of 255 gives 1.0 and 128
                    // gives about 0.502.
                    mainMaterial.SetParameter("Constant", new Vector4(VignetteColor.R / 255f, VignetteColor.G / 255f, VignetteColor.B / 255f, VignetteColor.A / 255f));
                    renderInfo.GraphicsDevice.PostProcess(source, mainMaterial, pass);
                }
            }
        }

        public void Dispose()
        {
            DisposeMaterial();
        }

        public VignettePostProcess()
        {
            // Defaults: orientation layer, one pass, vignette on, intensity and contrast of 5.
            RenderLayer = DefaultRenderLayerNames.Orientation;
            ProcessRenderLayer = 1;
            PostProcessEnabled = true;
            PostProcessPassCount = 1;
            VignetteEnabled = true;
            VignetteIntensity = 5;
            VignetteContrast = 5;
        }

        public override void OnStart()
        {
            base.OnStart();

            // The material exists only after start, so PostProcess before OnStart draws nothing.
            UpdateMaterial();
        }

        public void LowHpVignette(float t)
        {
        }

        private void UpdateMaterial()
        {
            Material effectMaterial = Material.Load("Assets/DigitalRune/Effect/filter2");

            mainMaterial = effectMaterial;
        }

        private void DisposeMaterial()
        {
            // Clearing the field lets Dispose run again, as it does through OnDestroy, without
            // disposing the material twice.
            if (mainMaterial != null)
            {
                mainMaterial.Dispose();
                mainMaterial = null;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            Dispose();
        }
    }
}
