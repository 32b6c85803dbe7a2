/*
 * Draws a multi-pass bloom in the post-process chain from one loaded material. PostProcess is
 * called once per pass. Pass 0 pulls out the bright parts, the following passes blur at growing
 * sizes, and the passes past the blur range blend the result back using the BloomComponent's
 * settings. Whether anything draws depends on ActiveBloom, which mixes this instance's settings
 * with static switches shared by every instance. The blur length comes from the static counts. The
 * material is loaded on start and disposed on destroy.
 */
using System;
using Ixtarex.Util;
using Ixtarex.Sequences;
using Ixtarex.Engine;

namespace Game
{
    [KeepInHeadlessMode(false)]
    class BloomPostProcess : Component, IPostProcess, IDisposable
    {
        /// <summary>
        /// Static switches shared by every bloom instance; the AP pair works once, cleared by the
        /// first read of ActiveBloom that returns true while EnableBloomAP is on.
        /// </summary>
        public static bool EnableBloom = true;
        public static bool EnableBloomAP = false;
        public static bool CanActiveBloomAP = true;
        public static int MaxBurCount = 10;
        public static int MaxBurCountAP = 10;

        [Scriptable]
        public bool BloomEnabled { set; private get; }

        /// <summary>
        /// Read only in the final blend pass, so it must be set before a pass at or past 2 × blur
        /// count − 2 runs.
        /// </summary>
        [EnabledIf("BloomEnabled")]
        public BloomComponent BloomComponent { set; private get; }

        [EnabledIf("BloomEnabled")]
        public int ProcessRenderLayer { set; private get; }

        [EnabledIf("BloomEnabled")]
        public float BloomClamp { set; private get; }

        public bool PostProcessEnabled { get; private set; }

        public int PostProcessPassCount { get; private set; }

        public string RenderLayer { get; private set; }

        private Material mainMaterial;
        private Texture fixedExposureTexture;

        /// <summary>
        /// The blur count for this frame: MaxBurCountAP while EnableBloomAP is on, otherwise
        /// MaxBurCount; both start at 10.
        /// </summary>
        private int BlurCount
        {
            get
            {
                if (BloomPostProcess.EnableBloomAP)
                {
                    return BloomPostProcess.MaxBurCountAP;
                }
                else
                {
                    return BloomPostProcess.MaxBurCount;
                }
            }
        }

        /// <summary>
        /// True when the AP switch is armed, or when this instance's bloom is on and it has an
        /// exposure texture. Reading it can change state: when it returns true with EnableBloomAP
        /// set, it clears both AP statics and hides the ShowBloom action button. The AP path
        /// therefore holds for one read, and later reads depend on BloomEnabled and the texture
        /// alone.
        /// </summary>
        private bool ActiveBloom
        {
            get
            {
                if ((BloomPostProcess.EnableBloomAP && BloomPostProcess.CanActiveBloomAP) ||
                    (BloomEnabled && fixedExposureTexture != null))
                {
                    if (BloomPostProcess.EnableBloomAP)
                    {
                        BloomPostProcess.EnableBloomAP = false;
                        BloomPostProcess.CanActiveBloomAP = false;
                        ActionButtonsLayoutHelper.HideActionButtonItem(GameButtonCommand.ShowBloom);
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public void PostProcess(RenderTarget source,
            RenderTarget target,
            RenderInfo renderInfo,
            int pass)
        {
            // Taken before ActiveBloom is read, because that getter can clear EnableBloomAP; in
            // this order the frame that uses up the AP switch still counts with MaxBurCountAP.
            int blurCount = BlurCount;
            if (ActiveBloom)
            {
                // Passes below 2 × count − 2 are the bright and blur passes, and the rest are the
                // final blend; with a count of 10, passes 0 to 17 blur and pass 18 on blends.
                if (pass < ((blurCount * 2) - 2))
                {
                    if (pass == 0)
                    {
                        // Apply a bright pass.
                        mainMaterial.SetParameter("Source0", source.AttachedTexture);
                        mainMaterial.SetParameter("Constant", new Vector4(0, 0, 0, 0));
                        mainMaterial.SetParameter("ExposureTexture", fixedExposureTexture);
                        // The bright pass draws with material pass 1, not with the chain's pass
                        // number.
                        renderInfo.GraphicsDevice.PostProcess(source, mainMaterial, 1);
                    }
                    else
                    {
                        // With a count of zero or less there is no size to divide by, so the pass
                        // draws nothing.
                        if (blurCount <= 0)
                        {
                            return;
                        }
                        Vector3 vec = new Vector3();
                        // The size grows with the pass: width ÷ (count ÷ (pass + 2)), that is
                        // width × (pass + 2) ÷ count; a 1280-wide source with count 10 gives 384
                        // at pass 1 and 640 at pass 3.
                        vec.X = source.Width / (blurCount / (float)(pass + 2));
                        vec.Y = source.Height / (blurCount / (float)(pass + 2));
                        // Inverse of that size, the texel step of this pass, drawn at once.
                        Vector2 oInvTextureSize = new Vector2(1.0f / vec.X, 1.0f / vec.Y);
                        if (blurCount > 3 && blurCount <= 8)
                        {
                            mainMaterial.SetParameter("InvTextureSize", oInvTextureSize);
                            mainMaterial.SetParameter("Source0", source.AttachedTexture);
                            mainMaterial.SetParameter("Constant", new Vector4(0, 0, 0, 0));
                            renderInfo.GraphicsDevice.PostProcess(source, mainMaterial, pass);
                        }
                        else
                        {
                            mainMaterial.SetParameter("InvTextureSize", oInvTextureSize);
                            mainMaterial.SetParameter("Source0", source.AttachedTexture);
                            mainMaterial.SetParameter("Constant", new Vector4(0, 0, 0, 0));
                            renderInfo.GraphicsDevice.PostProcess(source, mainMaterial, pass);
                        }
                    }
                }
                else
                {
                    // If final pass
                    mainMaterial.SetParameter("BloomTexture", source.AttachedTexture);

                    // The first value is Intensity × ConvolveBloom_Constant and the second 3 ×
                    // ConvolveBloom_ExpConstant × Threshold, all read from BloomComponent.
                    mainMaterial.SetParameter("BloomParams",
                        new Vector2(
                            BloomComponent.Intensity * BloomComponent.ConvolveBloom_Constant,
                            3 * BloomComponent.ConvolveBloom_ExpConstant * BloomComponent.Threshold));
                    mainMaterial.SetParameter("Source0", source.AttachedTexture);
                    // Both sources get the incoming texture.
                    mainMaterial.SetParameter("Source1", source.AttachedTexture);
                    mainMaterial.SetParameter("Constant", new Vector4(0, 0, 0, 0));
                    mainMaterial.SetParameter("ExposureTexture", fixedExposureTexture);
                    renderInfo.GraphicsDevice.PostProcess(source, mainMaterial, pass);
                }
            }
        }

        public void Dispose()
        {
            DisposeMaterial();
        }

        public BloomPostProcess()
        {
            // Defaults: default layer, two passes, bloom on, clamp 0.99.
            RenderLayer = DefaultRenderLayerNames.Orientation;
            ProcessRenderLayer = 1;
            PostProcessEnabled = true;
            PostProcessPassCount = 2;

            BloomEnabled = true;
            BloomClamp = 0.99f;
        }

        public override void OnStart()
        {
            base.OnStart();

            // The material exists only after start, as in the other post processes.
            UpdateMaterial();
        }

        private void UpdateMaterial()
        {
            Material bloomMaterial = Material.Load("Assets/DigitalRune/Effect/bloom_new");

            mainMaterial = bloomMaterial;
        }

        /// <summary>
        /// Clearing the field lets Dispose run more than once, through IDisposable and again from
        /// OnDestroy, with later calls doing nothing.
        /// </summary>
        private void DisposeMaterial()
        {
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
