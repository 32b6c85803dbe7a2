/*
 * Applies a colour correction as a single-pass effect in the post-process chain. On pass 0, when
 * it is enabled and has a material and a target, it refreshes the material's parameters from the
 * configured black point, white point and saturation. It then draws the source through the
 * material. The material is loaded on start, which also sets the parameters once, and is disposed
 * on destroy.
 */
using System;
using System.Linq;
using Ixtarex.Util;
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Logs;

namespace Game
{
    [KeepInHeadlessMode(false)]
    class ColorCorrectionPostProcess : Component, IPostProcess, IDisposable
    {
        public static bool EnableColorCorrection = true;

        [Scriptable]
        public bool ColorCorrectionEnabled { set; private get; }

        [EnabledIf("ColorCorrectionEnabled")]
        public int ProcessRenderLayer { set; private get; }

        [Scriptable]
        [EnabledIf("ColorCorrectionEnabled")]
        public Vector3 ColorCorrectBlackPoint { set; private get; }

        [Scriptable]
        [EnabledIf("ColorCorrectionEnabled")]
        public Vector3 ColorCorrectWhitePoint { set; private get; }

        [Scriptable]
        [EnabledIf("ColorCorrectionEnabled")]
        public float ColorCorrectSaturation { set; private get; }

        public bool PostProcessEnabled { get; private set; }

        public int PostProcessPassCount { get; private set; }

        public string RenderLayer { get; private set; }

        private Material mainMaterial;
        private ColorAdjustParameters colorAdjustParameters;

        public void PostProcess(RenderTarget source,
            RenderTarget target,
            RenderInfo renderInfo,
            int pass)
        {
            // Only pass 0 draws, matching the pass count of 1 set in the constructor.
            if (pass == 0)
            {  
                // With the colour correction off, no material or no target, the effect is not drawn.
                if (!ColorCorrectionEnabled || mainMaterial == null || target == null)
                {
                }
                else 
                {
                    // Parameters are refreshed on every drawn frame, so script changes to the
                    // properties show on the next frame.
                    UpdateColorAdjustParameters();

                    mainMaterial.SetParameter("Source0", source.AttachedTexture);
                    mainMaterial.SetParameter("Constant", colorAdjustParameters.ColorCorrection);
                    renderInfo.GraphicsDevice.PostProcess(source, mainMaterial, pass);
                }
            }
        }

        public void Dispose()
        {
            DisposeMaterial();
        }

        public ColorCorrectionPostProcess()
        {
            RenderLayer = DefaultRenderLayerNames.Orientation;
            ProcessRenderLayer = 1;
            PostProcessEnabled = true;
            PostProcessPassCount = 1;

            ColorCorrectionEnabled = true;
            ColorCorrectBlackPoint = new Vector3(0.059f, 0, 0);
            ColorCorrectWhitePoint = new Vector3(1f, 1f, 1f);
            ColorCorrectSaturation = 1f;
        }

        public override void OnStart()
        {
            base.OnStart();

            // The material exists only after start, as in the other post processes.
            UpdateMaterial();
        }

        private void UpdateColorAdjustParameters()
        {
            float saturation = 1.0f;
            Vector3 blackPoint = new Vector3(0, 0, 0);
            Vector3 whitePoint = new Vector3(1.0f, 1.0f, 1.0f);

            // Dividing by at least 1e-6 keeps a saturation of zero from dividing by zero; with the
            // saturation of 1 used here, the inverse is 1.
            float fSaturationInv = 1.0f / System.Math.Max(saturation, 1e-6f);
            Vector3 vColorSaturation = new Vector3(fSaturationInv, fSaturationInv, fSaturationInv);
            Vector3 vColorBlackPoint = new Vector3(blackPoint.X, blackPoint.Y, blackPoint.Z);
            Vector3 vColorWhitePoint = new Vector3(whitePoint.X, whitePoint.Y, whitePoint.Z);

            // The shader's own saturation, black point and white point get the neutral values
            // above. The configured saturation reaches the shader through CustomColorSaturation.
            // The configured points are handed to colorAdjustParameters below, whose
            // ColorCorrection PostProcess sends as the constant.
            mainMaterial.SetParameter("ColorSaturation", vColorSaturation);
            mainMaterial.SetParameter("ColorBlackPoint", vColorBlackPoint);
            mainMaterial.SetParameter("ColorWhitePoint", vColorWhitePoint);

            mainMaterial.SetParameter("CustomColorSaturation", ColorCorrectSaturation);

            // The correction handed to the chain as the effect's constant.
            colorAdjustParameters.BlackPoint = ColorCorrectBlackPoint;
            colorAdjustParameters.WhitePoint = ColorCorrectWhitePoint;
            colorAdjustParameters.Saturation = ColorCorrectSaturation;
        }

        private void UpdateMaterial()
        {
            Material effectMaterial = Material.Load("Assets/DigitalRune/Effect/colorcorrect");

            mainMaterial = effectMaterial;

            // Must follow the assignment, because it writes into mainMaterial.
            UpdateColorAdjustParameters();
        }

        private void DisposeMaterial()
        {
            // Clearing the field lets Dispose run again from OnDestroy without disposing the
            // material twice.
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
