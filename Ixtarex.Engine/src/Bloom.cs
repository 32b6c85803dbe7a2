/*
 * Renders bloom for one frame: a bright pass of the source into its own target, then blurCount
 * levels that each downscale by two and blur with a 5-tap horizontal and a 15-tap vertical
 * Gaussian, and a last blur pass into bloomBlurTargets1[0], whose texture Texture returns.
 * PrepareBloom drives it: it loads the four materials when any is missing, then Update sizes the
 * targets through UpdateRenderTargets and runs the passes. UpdateMaterials, also fired by any
 * loaded material's DataChanged, drops the materials and the counts derived from them, so the next
 * PrepareBloom loads them again. Render target sizes are tracked per native render context, so a
 * size change resizes the targets in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Engine
{
    using static NativeUtils;

    using ContextKey = IntPtr;

    public class Bloom
    {
        /// <summary>
        /// Shader parameter names indexed by kernel tap; ApplyKernelParameters writes one per tap,
        /// up to the material's PixelShaderUniformCount taps.
        /// </summary>
        private List<string> WeightParamStr = new List<string>() { "Weight0", "Weight1", "Weight2", "Weight3", "Weight4", "Weight5", "Weight6", "Weight7", "Weight8", "Weight9", "Weight10", "Weight11", "Weight12", "Weight13", "Weight14", "Weight15" };

        /// <summary>
        /// Offset parameter names, indexed by tap in the same way as the weight names above.
        /// </summary>
        private List<string> OffsetParamStr = new List<string> { "Offset0", "Offset1", "Offset2", "Offset3", "Offset4", "Offset5", "Offset6", "Offset7", "Offset8", "Offset9", "Offset10", "Offset11", "Offset12", "Offset13", "Offset14", "Offset15" };

        // since we allow runtime change, we better save some original states
        private float intensityShader;

        /// <summary>
        /// Threshold, clamp and intensity are kept here so that LoadMaterials can pass them again
        /// to a newly loaded bright pass material.
        /// </summary>
        private float thresholdValue;
        private float clampValue;
        /// <summary>
        /// Sigma of the 5-tap horizontal kernel; the 15-tap vertical kernel uses sigma *
        /// sigmaScale, e.g. 10 * 1.5 = 15.
        /// </summary>
        private float sigma = 10.0f;
        private float sigmaScale = 1.0f;
        /// <summary>
        /// Loss of the kernel last passed to ApplyKernelParameters, read back through TailLoss.
        /// </summary>
        private float tailValue = 0.0f;

        /// <summary>
        /// False by default: PrepareBloom does nothing and Texture returns null until Enabled is
        /// set.
        /// </summary>
        private bool enabled;

        /// <summary>
        /// Picks the branch in ApplyKernelParameters; a value other than the two named ones only
        /// logs a warning there.
        /// </summary>
        private BloomSampling sampling;
        /// <summary>
        /// Set by every PrepareBloom call, but copied into blurCount only in LoadMaterials, so a
        /// new count takes effect only after the materials are reloaded.
        /// </summary>
        private int maxBlurCount;

        // helper materials
        private Material brightPassMaterial;
        private Material downscaleMaterial;
        /// <summary>
        /// blurHMaterial carries the 5-tap kernel and blurVMaterial the 15-tap kernel.
        /// </summary>
        private Material blurHMaterial;
        private Material blurVMaterial;

        int last_kernel2_SampleCount = -1;

        /// <summary>
        /// Created once by UpdateRenderTargets at the source size shifted right by
        /// brightPassDownscaleFactor; later size changes go through UpdateDimensions.
        /// </summary>
        RenderTarget brightPassTarget;

        /// <summary>
        /// Both lists hold Max(blurCount, 1) targets, level i at the bright pass size shifted right
        /// by i. Each level downscales into list 1, blurs horizontally into list 0 and vertically
        /// back into list 1, so a level's result ends in list 1.
        /// </summary>
        List<RenderTarget> bloomBlurTargets0;
        List<RenderTarget> bloomBlurTargets1;

        /// <summary>
        /// A blurCount of -1 or 0 takes the no-blur branch in Update and allocates a single level of blur targets.
        /// </summary>
        int blurCount = -1;
        int downscaleFactor = -1;
        /// <summary>
        /// -1 until LoadMaterials sets it to 1, which puts the bright pass at half the source size.
        /// </summary>
        int brightPassDownscaleFactor = -1;

        /// <summary>
        /// Keyed by the active render context. A context seen for the first time starts at
        /// int.MinValue, so its first call counts as a resize.
        /// </summary>
        Dictionary<ContextKey, int> previousSourceWidth;
        Dictionary<ContextKey, int> previousSourceHeight;

        /// <summary>
        /// Builds one side of a normalized Gaussian blur kernel with sigma Sigma and KernelSize
        /// taps in all.
        /// </summary>
        public class LinearGaussianKernel
        {
            private int kernelSize;
            private int sampleCount;
            private float sigma;
            private List<float> weights;
            private List<float> offsets;
            private float loss;

            /// <summary>
            /// Offsets and Weights hold KernelSize/2 + 1 entries, e.g. 3 for size 5 and 8 for size
            /// 15, which Compute fills along with SampleCount and Loss.
            /// </summary>
            internal LinearGaussianKernel(int size, float sigma)
            {
                KernelSize = size;
                SampleCount = -1;
                Sigma = sigma;
                Offsets = new List<float>(new float[(KernelSize / 2) + 1]);
                Weights = new List<float>(new float[(KernelSize / 2) + 1]);
                // SampleCount and Loss stay -1 only until the Compute call below fills them.
                Loss = -1.0f;

                Compute();
            }

            /// <summary>
            /// One side of the kernel, centre first: tap i lies at offset i and weighs
            /// exp(-i²/2σ²), scaled so that the whole kernel (each side tap counted twice) sums to
            /// one. Every tap is a sample. Loss is the share of the Gaussian that falls outside the
            /// kernel's taps, e.g. about 0.0025 for size 15 and 0.31 for size 5 at sigma 2.5.
            /// </summary>
            private void Compute()
            {
                // e.g. sigma 2.5 gives 12.5, so tap 1 weighs exp(-1/12.5) ≈ 0.923 and tap 2
                // exp(-4/12.5) ≈ 0.726 before normalizing.
                double twoSigmaSquared = 2.0 * Sigma * Sigma;
                double kernelSum = 0.0;
                double totalSum = 0.0;

                // The tail is summed until its terms no longer count (at most 4096 taps out).
                for (int i = 0; i < 4096; i++)
                {
                    double weight = System.Math.Exp(-(i * i) / twoSigmaSquared);
                    // The kernel is mirrored, so every tap but the centre stands for two samples.
                    double sides = i == 0 ? weight : 2.0 * weight;

                    // Taps inside the kernel count toward both sums; taps past it count only
                    // toward totalSum, which measures the whole Gaussian.
                    if (i < Weights.Count)
                    {
                        Weights[i] = (float)weight;
                        Offsets[i] = i;
                        kernelSum += sides;
                    }
                    else if (sides < 1e-9 * totalSum)
                    {
                        break;
                    }

                    totalSum += sides;
                }

                // For size 5 at sigma 2.5, kernelSum = 1 + 2·0.923 + 2·0.726 ≈ 4.298, giving
                // weights ≈ 0.233, 0.215 and 0.169, which sum to one once the side taps are
                // counted twice.
                for (int i = 0; i < Weights.Count; i++)
                    Weights[i] = (float)(Weights[i] / kernelSum);

                SampleCount = Weights.Count;
                Loss = (float)(1.0 - kernelSum / totalSum);
            }

            public int KernelSize
            {
                get
                {
                    return kernelSize;
                }

                private set
                {
                    kernelSize = value;
                }
            }

            public int SampleCount
            {
                get
                {
                    return sampleCount;
                }

                private set
                {
                    sampleCount = value;
                }
            }

            public float Sigma
            {
                get
                {
                    return sigma;
                }

                private set
                {
                    sigma = value;
                }
            }

            public List<float> Weights
            {
                get
                {
                    return weights;
                }

                private set
                {
                    weights = value;
                }
            }

            public List<float> Offsets
            {
                get
                {
                    return offsets;
                }

                private set
                {
                    offsets = value;
                }
            }

            public float Loss
            {
                get
                {
                    return loss;
                }

                private set
                {
                    loss = value;
                }
            }
        }

        /// <summary>
        /// Starts with no materials and no targets; both are made by the first PrepareBloom that
        /// runs with bloom enabled.
        /// </summary>
        public Bloom()
        {
            brightPassTarget = null;
            brightPassMaterial = null;
            downscaleMaterial = null;
            blurHMaterial = null;
            blurVMaterial = null;

            bloomBlurTargets0 = new List<RenderTarget>();
            bloomBlurTargets1 = new List<RenderTarget>();

            previousSourceWidth = new Dictionary<ContextKey, int>();
            previousSourceHeight = new Dictionary<ContextKey, int>();

            UpdateMaterials();
        }

        /// <summary>
        /// Clears the material references and resets blurCount and both downscale factors to -1, so
        /// ValidMaterials becomes false and the next PrepareBloom loads again; render targets are
        /// kept.
        /// </summary>
        public void UpdateMaterials()
        {
            // reallocation of new materials will be required on next update
            brightPassMaterial = null;
            downscaleMaterial = null;
            blurHMaterial = null;
            blurVMaterial = null;

            last_kernel2_SampleCount = -1;

            blurCount = -1;
            downscaleFactor = -1;
            brightPassDownscaleFactor = -1;
        }

        /// <summary>
        /// Attached in LoadMaterial to each loaded material, so a change in any one of the four
        /// resets all of them.
        /// </summary>
        void material_DataChanged()
        {
            UpdateMaterials();
        }

        /// <summary>
        /// False while any of the four loads failed, in which case PrepareBloom skips Update.
        /// </summary>
        public bool ValidMaterials
        {
            get
            {
                return brightPassMaterial != null && downscaleMaterial != null && blurHMaterial != null && blurVMaterial != null;
            }
        }

        /// <summary>
        /// Called by PrepareBloom only when ValidMaterials is true, since every pass below reads
        /// the four materials.
        /// </summary>
        public void Update(RenderTarget source, RenderInfo renderInfo)
        {
            // Runs first so that the bright pass and blur targets exist and match the source size
            // before any pass draws into them.
            UpdateRenderTargets(source, renderInfo);

            Material downscaleMaterial = this.downscaleMaterial;
            Material blurHMaterial = this.blurHMaterial;
            Material blurVMaterial = this.blurVMaterial;

            // bright pass
            brightPassMaterial.OverrideTextureParameter("kInputTexture0", source.AttachedTexture);
            brightPassMaterial.SetParameter("RGB", new Vector3(1.0f, 0.0f, 0.0f));

            renderInfo.PushRenderTargetAndViewport(brightPassTarget);
            renderInfo.GraphicsDevice.PostProcess(source, brightPassMaterial, 0);
            renderInfo.PopRenderTargetAndViewport();

            // Reset to 1 every frame because the loop below raises it for the levels after the
            // first.
            downscaleMaterial.SetParameter("_SRC_TEXCOORD_FACTOR", 1.0f, 0);

            // With a blurCount of 3, the bright pass is downscaled into level 0, and levels 1 and
            // 2 each downscale the previous level's horizontal blur target.
            if (blurCount > 0)
            {
                // downscale bright pass
                downscaleMaterial.OverrideTextureParameter("kInputTexture0", brightPassTarget.AttachedTexture);

                renderInfo.PushRenderTargetAndViewport(bloomBlurTargets1[0]);
                renderInfo.GraphicsDevice.PostProcess(brightPassTarget, downscaleMaterial, 0);
                renderInfo.PopRenderTargetAndViewport();

                for (int i = 0; i < blurCount; i++)
                {
                    // With brightPassDownscaleFactor 1, level 0 gets 1 (half size), level 1 gets 2
                    // and level 2 gets 3.
                    float currentDownscaleFactor = ((float)brightPassDownscaleFactor + (float)i);

                    if (i >= 1)
                    {
                        // downscale blur targets
                        downscaleMaterial.OverrideTextureParameter("kInputTexture0", bloomBlurTargets0[i - 1].AttachedTexture);

                        renderInfo.PushRenderTargetAndViewport(bloomBlurTargets1[i]);
                        renderInfo.GraphicsDevice.PostProcess(bloomBlurTargets0[i - 1], downscaleMaterial, 0);
                        renderInfo.PopRenderTargetAndViewport();

                        // _SRC_TEXCOORD_FACTOR(f + 1) / _SRC_TEXCOORD_FACTOR(f) is 2^(f+1) / 2^f =
                        // 2 for any f from 0 to 30, e.g. 4 / 2 at f = 1.
                        downscaleMaterial.SetParameter("_SRC_TEXCOORD_FACTOR", (_SRC_TEXCOORD_FACTOR(currentDownscaleFactor + 1) / _SRC_TEXCOORD_FACTOR(currentDownscaleFactor)), 0);
                    }

                    // Both kernels are rebuilt for every level from the same sigma, so every level
                    // gets the same weights.
                    Bloom.LinearGaussianKernel weightsKernel1 = new Bloom.LinearGaussianKernel(5, sigma);
                    Bloom.LinearGaussianKernel weightsKernel2 = new Bloom.LinearGaussianKernel(15, sigma * sigmaScale);

                    // Each call also overwrites tailValue, so after these two TailLoss holds the
                    // vertical kernel's loss.
                    ApplyKernelParameters(blurHMaterial, weightsKernel1);
                    ApplyKernelParameters(blurVMaterial, weightsKernel2);

                    // blur
                    blurHMaterial.OverrideTextureParameter("kInputTexture0", bloomBlurTargets1[i].AttachedTexture);

                    // Horizontal blur goes from list 1 into list 0, then vertical blur goes from
                    // list 0 back into list 1 for the same level.
                    renderInfo.PushRenderTargetAndViewport(bloomBlurTargets0[i]);
                    renderInfo.GraphicsDevice.PostProcess(bloomBlurTargets1[i], blurHMaterial, 0);
                    renderInfo.PopRenderTargetAndViewport();

                    blurVMaterial.OverrideTextureParameter("kInputTexture0", bloomBlurTargets0[i].AttachedTexture);
                    blurVMaterial.SetParameter("_SRC_TEXCOORD_FACTOR", _SRC_TEXCOORD_FACTOR(currentDownscaleFactor + 1) / _SRC_TEXCOORD_FACTOR(currentDownscaleFactor), 0);

                    renderInfo.PushRenderTargetAndViewport(bloomBlurTargets1[i]);
                    renderInfo.GraphicsDevice.PostProcess(bloomBlurTargets0[i], blurVMaterial, 0);
                    renderInfo.PopRenderTargetAndViewport();
                }
            }
            else
            {
                // blur bright pass directly
                blurHMaterial.OverrideTextureParameter("kInputTexture0", brightPassTarget.AttachedTexture);
                blurVMaterial.SetParameter("_SRC_TEXCOORD_FACTOR", _SRC_TEXCOORD_FACTOR(1), 0);
            }

            // This pass runs after either branch. What the two materials read comes from the
            // texture overrides the branch above left on them, while both draw into
            // bloomBlurTargets1[0].
            Bloom.LinearGaussianKernel weightsKernelh = new Bloom.LinearGaussianKernel(5, sigma);
            Bloom.LinearGaussianKernel weightsKernelv = new Bloom.LinearGaussianKernel(15, sigma * sigmaScale);

            ApplyKernelParameters(blurHMaterial, weightsKernelh);
            ApplyKernelParameters(blurVMaterial, weightsKernelv);

            // push new render target
            renderInfo.PushRenderTargetAndViewport(bloomBlurTargets1[0]);

            // blur
            renderInfo.GraphicsDevice.PostProcess(bloomBlurTargets1[0], blurHMaterial, 0);
            renderInfo.GraphicsDevice.PostProcess(bloomBlurTargets1[0], blurVMaterial, 0);

            // restore the render target
            renderInfo.PopRenderTargetAndViewport();
        }

        /// <summary>
        /// Sets SAMPLE_COUNT from the kernel's taps per side. When that exceeds the material's
        /// uniform count n, it builds a kernel of size 2n - 1 (n taps per side) with the same sigma
        /// and writes that kernel's weights and offsets, e.g. n = 6 turns a 15-tap kernel (8 taps
        /// per side) into an 11-tap one. Without clipping, only SAMPLE_COUNT and tailValue change
        /// here.
        /// </summary>
        void ApplyKernelParameters(Material material, LinearGaussianKernel kernel)
        {
            tailValue = kernel.Loss;

            int sampleCount = kernel.SampleCount;

            // apply sampling control
            if (sampling == BloomSampling.FIT_WIDTH_KERNEL_DIMENSION)
            {
                if (sampleCount > material.PixelShaderUniformCount)
                {
                    sampleCount = material.PixelShaderUniformCount;
                    // recalculate the tail loss

                    LinearGaussianKernel newKernel = new LinearGaussianKernel(sampleCount * 2 - 1, kernel.Sigma);

                    tailValue = newKernel.Loss;

                    for(int lw = 0; lw < newKernel.Weights.Count; lw ++)
                    {
                        material.SetParameter(WeightParamStr[lw], new Vector3(newKernel.Weights[lw], 0.0f, 0.0f), 0);
                    }

                    for (int lo = 0; lo < newKernel.Offsets.Count; lo++)
                    {
                        material.SetParameter(OffsetParamStr[lo], new Vector3(newKernel.Offsets[lo], 0.0f, 0.0f), 0);
                    }
                }
            }
            else if (sampling == BloomSampling.USE_SPECIFIED_SAMPLE_COUNT)
            {
                if (sampleCount > material.PixelShaderUniformCount)
                {
                    sampleCount = material.PixelShaderUniformCount;
                    // recalculate the tail loss

                    LinearGaussianKernel newKernel = new LinearGaussianKernel(sampleCount * 2 - 1, kernel.Sigma);

                    tailValue = newKernel.Loss;

                    for (int lw = 0; lw < newKernel.Weights.Count; lw++)
                    {
                        material.SetParameter(WeightParamStr[lw], new Vector3(newKernel.Weights[lw], 0.0f, 0.0f), 0);
                    }

                    for (int lo = 0; lo < newKernel.Offsets.Count; lo++)
                    {
                        material.SetParameter(OffsetParamStr[lo], new Vector3(newKernel.Offsets[lo], 0.0f, 0.0f), 0);
                    }
                }
            }
            else
            {
                // SAMPLE_COUNT is still set below, with the kernel's own tap count.
                Log.Warning("The bloom sampling is not valid!");
            }

            // set number of samples
            material.SetParameter("SAMPLE_COUNT", new Vector3((float)sampleCount, 0.0f, 0.0f));
        }

        /// <summary>
        /// Makes the bright pass and blur targets if missing and resizes them when the source size
        /// changed for the active context. When the render system asks for it, it also sets the UV
        /// and NDC parameters of each pass.
        /// </summary>
        void UpdateRenderTargets(RenderTarget source, RenderInfo renderInfo)
        {
            // Size history is kept per native render context, while the targets themselves are
            // shared across contexts.
            ContextKey engineContextKey = RenderSystemGetActiveContext();
            if (!previousSourceWidth.ContainsKey(engineContextKey))
            {
                previousSourceWidth[engineContextKey] = int.MinValue;
                previousSourceHeight[engineContextKey] = int.MinValue;
            }

            int renderTargetWidth;
            int renderTargetHeight;
            int finalDownscaleFactor = 0;

            // check if the required textures are still unbound (used in the BloomUILayer)
            if (source.AttachedTexture.NativeContext == IntPtr.Zero)
            {
                return;
            }

            if (blurCount > 0)
            {
                // use 50% of the source resolution for initial downscaling
                finalDownscaleFactor = brightPassDownscaleFactor + (blurCount - 1);

                // create bloom render targets
                renderTargetWidth = source.Width >> finalDownscaleFactor;
                renderTargetHeight = source.Height >> finalDownscaleFactor;
            }
            else
            {
                // no blurring passes, bypass downscaling
                finalDownscaleFactor = brightPassDownscaleFactor - 1;

                // create bright pass render targets
                renderTargetWidth = source.Width >> finalDownscaleFactor;
                renderTargetHeight = source.Height >> finalDownscaleFactor;
            }

            if (brightPassTarget == null)
            {
                // allocate bright pass buffers
                brightPassTarget = RenderTarget.Create("brightPassTarget", source.Width >> brightPassDownscaleFactor, source.Height >> brightPassDownscaleFactor, source.ColorFormat, 1, false);
            }

            // Filled only while empty, so a later change of blurCount keeps the old list length
            // until ReleaseTargets clears the lists; a 960-wide bright pass with 3 levels gives
            // 960, 480 and 240.
            if (bloomBlurTargets0.Count == 0)
            {
                // allocate bloom buffers
                for (int i = 0; i < Math.Max(blurCount, 1); i++)
                {
                    bloomBlurTargets0.Add(RenderTarget.Create("bloomBlurTargets0_" + i, brightPassTarget.Width >> i, brightPassTarget.Height >> i, source.ColorFormat, 1, false));
                    bloomBlurTargets1.Add(RenderTarget.Create("bloomBlurTargets1_" + i, brightPassTarget.Width >> i, brightPassTarget.Height >> i, source.ColorFormat, 1, false));
                }
            }

            // did window resize?
            int currentSourceWidth = source.Width;
            int currentSourceHeight = source.Height;

            // Compares against the last size seen for this context only.
            bool windowResized = (currentSourceWidth != previousSourceWidth[engineContextKey] || currentSourceHeight != previousSourceHeight[engineContextKey]);

            if (windowResized)
            {
                previousSourceWidth[engineContextKey] = currentSourceWidth;
                previousSourceHeight[engineContextKey] = currentSourceHeight;

                // reset bloom data
                brightPassTarget.UpdateDimensions(source.Width >> brightPassDownscaleFactor, source.Height >> brightPassDownscaleFactor);

                for (int i = 0; i < Math.Max(blurCount, 1); i++)
                {
                    // source >> (i + factor) equals brightPassTarget.Width >> i, so resizing keeps
                    // the sizes used at allocation.
                    bloomBlurTargets0[i].UpdateDimensions(source.Width >> (i + brightPassDownscaleFactor), source.Height >> (i + brightPassDownscaleFactor));
                    bloomBlurTargets1[i].UpdateDimensions(source.Width >> (i + brightPassDownscaleFactor), source.Height >> (i + brightPassDownscaleFactor));
                }
            }

            Texture[] engineBloomBlurTargets0 = new Texture[Math.Max(blurCount, 1)];
            Texture[] engineBloomBlurTargets1 = new Texture[Math.Max(blurCount, 1)];

            for (int i = 0; i < Math.Max(blurCount, 1); i++)
            {
                engineBloomBlurTargets0[i] = bloomBlurTargets0[i].AttachedTexture;
                engineBloomBlurTargets1[i] = bloomBlurTargets1[i].AttachedTexture;
            }

            Texture engineBrightPassTarget = brightPassTarget.AttachedTexture;

            bool uvCorrection = RenderInfo.RenderSystemRequiresUVCorrection();

            // we have to correct the uv bias when the render texture does not have the same ratio (non-integral scale) as the source
            if (uvCorrection)
            {
                if (blurCount > 0)
                {
                    // Each integralScale flag comes from the divisibility of the source or level
                    // size; CorrectUv uses it only to pick the sign of the vertical texel bias.
                    CorrectUv(brightPassMaterial, source.AttachedTexture, engineBrightPassTarget, (source.Width % 4 == 0) && (source.Height % 4 == 0));
                    CorrectUv(downscaleMaterial, engineBrightPassTarget, engineBloomBlurTargets1[0], (source.Width % 8 == 0) && (source.Height % 8 == 0));
                    CorrectUv(blurHMaterial, engineBloomBlurTargets1[0], engineBloomBlurTargets0[0], ((source.Width >> brightPassDownscaleFactor) % 4 == 0) && ((source.Height >> brightPassDownscaleFactor) % 4 == 0));
                    CorrectUv(blurVMaterial, engineBloomBlurTargets0[0], engineBloomBlurTargets1[0], ((renderTargetWidth % 15) == 0) && ((renderTargetHeight % 15) == 0));

                    for (int i = 1; i < blurCount; i++)
                    {
                        CorrectUv(downscaleMaterial, engineBloomBlurTargets0[i - 1], engineBloomBlurTargets1[i], false);
                        CorrectUv(blurHMaterial, engineBloomBlurTargets1[i], engineBloomBlurTargets0[i], ((source.Width >> (i + brightPassDownscaleFactor)) % 4 == 0) && ((source.Height >> (i + brightPassDownscaleFactor)) % 4 == 0));
                        CorrectUv(blurVMaterial, engineBloomBlurTargets0[i], engineBloomBlurTargets1[i], ((renderTargetWidth >> i) % 15 == 0) && ((renderTargetHeight >> i) % 15 == 0));
                    }
                }
                else
                {
                    CorrectUv(brightPassMaterial, source.AttachedTexture, engineBrightPassTarget, (source.Width % 16 == 0) && (source.Height % 16 == 0));
                    CorrectUv(blurHMaterial, engineBrightPassTarget, engineBloomBlurTargets0[0], (source.Width % 16 == 0) && (source.Height % 16 == 0));
                    CorrectUv(blurVMaterial, engineBloomBlurTargets0[0], engineBloomBlurTargets1[0], (source.Width % 128 == 0) && (source.Height % 128 == 0));
                }
            }
        }

        /// <summary>
        /// Sets a half-texel source bias and maps destination pixels to clip space: x = 0 gives -1
        /// and x = width gives +1, e.g. a factor of 2/480 ≈ 0.00417 for a 480-wide target. The
        /// vertical terms follow nativeTexCoordConvention. It does nothing when either texture is
        /// null.
        /// </summary>
        void CorrectUv(Material material, Texture source, Texture target, bool integralScale)
        {
            // the texture coordinates needs to be shifted by half texel (if required by the system)
            if (source != null && target != null)
            {
                float screenWidth = (float)source.Width;
                float screenHeight = (float)source.Height;

                float renderTargetWidth = (float)target.Width;
                float renderTargetHeight = (float)target.Height;

                // apply texture correction if needed
                if (!integralScale)
                {
                    // The vertical bias is (0.5 - c)/h here and (c - 0.5)/h in the integral case,
                    // where c is nativeTexCoordConvention: the same size with opposite signs.
                    material.SetParameter("_SRC_TEXCOORD_BIAS", new Vector3((0.5f) / screenWidth, (-nativeTexCoordConvention + 0.5f) / screenHeight, 0.0f), 0);
                }
                else
                {
                    material.SetParameter("_SRC_TEXCOORD_BIAS", new Vector3(0.5f / screenWidth, (nativeTexCoordConvention - 0.5f) / screenHeight, 0.0f), 0);
                }

                material.SetParameter("_DST_NDC_FACTOR", new Vector3(2.0f / renderTargetWidth, (-nativeTexCoordConvention) * 2.0f / renderTargetHeight, 0.0f), 0);
                // The 0.0f / size terms add nothing, so the bias is -1 in x and
                // nativeTexCoordConvention in y.
                material.SetParameter("_DST_NDC_BIAS", new Vector3(-(1.0f) + 0.0f / renderTargetWidth, (-nativeTexCoordConvention) * (-1.0f) + 0.0f / renderTargetHeight, 0.0f), 0);
            }
        }

        /// <summary>
        /// Releases each loaded material and clears all four, so ValidMaterials becomes false.
        /// </summary>
        void ReleaseMaterials()
        {
            if (brightPassMaterial != null)
                brightPassMaterial.Release();
            if (downscaleMaterial != null)
                downscaleMaterial.Release();
            if (blurHMaterial != null)
                blurHMaterial.Release();
            if (blurVMaterial != null)
                blurVMaterial.Release();

            brightPassMaterial = null;
            downscaleMaterial = null;
            blurHMaterial = null;
            blurVMaterial = null;
        }

        /// <summary>
        /// Clearing the lists makes the next UpdateRenderTargets allocate a new set at the current
        /// blurCount.
        /// </summary>
        void ReleaseTargets()
        {
            if (brightPassTarget != null)
                brightPassTarget.Release();
            brightPassTarget = null;

            for (int i = 0; i < bloomBlurTargets0.Count; i++)
            {
                if (bloomBlurTargets0[i] != null)
                    bloomBlurTargets0[i].Release();
                if (bloomBlurTargets1[i] != null)
                    bloomBlurTargets1[i].Release();
            }
            bloomBlurTargets0.Clear();
            bloomBlurTargets1.Clear();
        }

        /// <summary>
        /// Releases both materials and targets; a later PrepareBloom would load and allocate them
        /// again.
        /// </summary>
        public virtual void Dispose()
        {
            ReleaseMaterials();
            ReleaseTargets();
        }

        /// <summary>
        /// Runs the bloom of one frame from the source, with at most blurCount blur levels, once
        /// its materials are there.
        /// </summary>
        public void PrepareBloom(RenderTarget source, RenderInfo renderInfo, int blurCount)
        {
            // Stored before the enabled check; it becomes blurCount only at the next
            // LoadMaterials.
            MaxBlurCount = blurCount;
            if (!enabled)
                return;

            if (!ValidMaterials)
                LoadMaterials();
            // Checked again because a load can fail and leave a material null.
            if (ValidMaterials)
                Update(source, renderInfo);
        }

        /// <summary>
        /// The blurred bright pass of the last update, for the tone map to add; null while bloom
        /// is off or has not run.
        /// </summary>
        public Texture Texture
        {
            // bloomBlurTargets1[0] is where the last pass of Update writes.
            get { return enabled && ValidMaterials && bloomBlurTargets1.Count > 0 ? bloomBlurTargets1[0].AttachedTexture : null; }
        }

        /// <summary>
        /// Loads the four pass materials (the bloom effect's filter, 2x downscale, 5-tap and 15-tap
        /// blur) and derives the levels from them: blurCount levels of at most MaxBlurCount, the
        /// bright pass at half the source size, each level half the one before. The kept states
        /// reach the new bright pass material.
        /// </summary>
        void LoadMaterials()
        {
            brightPassMaterial = LoadMaterial("Bloom#Filter");
            downscaleMaterial = LoadMaterial("Bloom#Downscale2x");
            blurHMaterial = LoadMaterial("Bloom#Blur5");
            blurVMaterial = LoadMaterial("Bloom#Blur15");

            // A maxBlurCount of 0 or less makes Update take the no-blur branch.
            blurCount = maxBlurCount;
            brightPassDownscaleFactor = 1;
            downscaleFactor = 1;

            // Passes the kept values back through the setters, now that brightPassMaterial is set.
            Intensity = intensityShader;
            Threshold = thresholdValue;
            Clamp = clampValue;
        }

        /// <summary>
        /// Returns whatever Material.Load gives and attaches material_DataChanged only to a loaded
        /// material.
        /// </summary>
        Material LoadMaterial(string fileName)
        {
            Material material = Material.Load(fileName);
            if (material != null)
                material.DataChanged += material_DataChanged;
            return material;
        }

        // DATA ACCESSORS
        // Bloom
        public float Intensity
        {
            // The value is always kept, but it reaches the shader only while brightPassMaterial is
            // loaded; LoadMaterials passes it again after each load.
            set
            {
                intensityShader = value;
                if (brightPassMaterial != null)
                    brightPassMaterial.SetParameter("INTENSITY", new Vector3(intensityShader, 0.0f, 0.0f));
            }
        }

        public float Threshold
        {
            set
            {
                thresholdValue = value;
                if (brightPassMaterial != null)
                    brightPassMaterial.SetParameter("thresholdValue", new Vector3(thresholdValue, 0.0f, 0.0f), 0);
            }
        }

        public float Clamp
        {
            set
            {
                clampValue = value;
                if (brightPassMaterial != null)
                    brightPassMaterial.SetParameter("clampValue", new Vector3(clampValue, 0.0f, 0.0f), 0);
            }
        }

        public bool Enabled
        {
            set { enabled = value; }
        }

        public float Sigma
        {
            set { sigma = value; }
        }

        public float SigmaScale
        {
            set { sigmaScale = value; }
        }

        /// <summary>
        /// Loss of the last kernel applied, e.g. the cut-down one when ApplyKernelParameters
        /// clipped the tap count.
        /// </summary>
        public float TailLoss
        {
            get { return tailValue; }
            private set { tailValue = value; }
        }

        public BloomSampling Sampling
        {
            set
            {
                sampling = value;
            }
        }

        public int MaxBlurCount
        {
            set
            {
                maxBlurCount = value;
            }
        }

        /// <summary>
        /// Returns 2 raised to the factor clamped to [0, 31] and cut to an integer, e.g. 1 gives 2,
        /// 3.7 gives 8 and 40 gives 2^31; the long shift keeps 2^31 from overflowing.
        /// </summary>
        float _SRC_TEXCOORD_FACTOR(float factor)
        {
            return (float)(1L << (int)Math.Max(Math.Min(factor, 31.0f), 0.0f));
        }
    }
}
