using System;

namespace Ixtarex.Engine
{
    public class Exposure : IDisposable
    {
        #region Fields

        /// <summary>
        /// Half-lives are stored in seconds. Setting 600 ms compares equal to the default 0.6 s and
        /// leaves dirty unchanged.
        /// </summary>
        float lightenHalfLife = 0.6f; // in seconds
        float darkenHalfLife = 0.6f; // in seconds
        float minExposure = 0.25f;
        float maxExposure = 16.0f;
        float darkIgnore = 0.10f;
        float lightIgnore = 0.1f;

        const int samplesCount = 1024;

        const int binCount = 64;

        bool canRead;

        float meteredValue;

        float meteredDark;
        float meteredLight;

        float currentValue;

        /// <summary>
        /// Starts true. Every setter sets it again only when its value actually changes.
        /// </summary>
        bool dirty = true;
        bool reset = false;
        int frameCount = 0;
        /// <summary>
        /// Static, so one flag is shared by every Exposure instance.
        /// </summary>
        public static bool SkipFrame;

        RenderTarget histogramTarget;
        RenderTarget sampleTarget;
        RenderTarget luminanceTarget;
        RenderTarget lastExposureTarget;
        RenderTarget exposureTarget;

        Texture vanDerCorputTexture;

        Material sampleMaterial;
        Material histogramMaterial;
        Material luminanceMaterial;
        Material mixMaterial;
        Material resetMaterial;

        #endregion

        #region Constructors

        public Exposure(bool canRead)
        {
            this.canRead = canRead;
            Init();
        }

        #region Init

        private void Init()
        {

        }
        #endregion

        #endregion

        #region Properties

        public Ixtarex.Engine.Time LightenHalfLife
        {
            set
            {
                if (lightenHalfLife != value.Seconds) { dirty = true; lightenHalfLife = value.Seconds; }
            }
        }

        public Ixtarex.Engine.Time DarkenHalfLife
        {
            set
            {
                if (darkenHalfLife != value.Seconds) { dirty = true; darkenHalfLife = value.Seconds; }
            }
        }

        public float MinExposure
        {
            set
            {
                if (minExposure != value) { dirty = true; minExposure = value; }
            }
        }

        public float MaxExposure
        {
            set
            {
                if (maxExposure != value) { dirty = true; maxExposure = value; }
            }
        }

        public float DarkIgnore
        {
            set
            {
                if (darkIgnore != value) { dirty = true; darkIgnore = value; }
            }
        }

        public float LightIgnore
        {
            set
            {
                if (lightIgnore != value) { dirty = true; lightIgnore = value; }
            }
        }

        public float HistogramMinValue
        {
            set
            {
            }
        }

        public float HistogramMaxValue
        {
            set
            {
            }
        }

        #endregion

        #region Execution

        /// <summary>
        /// Meters the source and moves the exposure toward what it metered: samplesCount samples of
        /// its luminance, their histogram in binCount bins, then the metered luminance with the
        /// darkest and lightest shares ignored. The exposure goes from the last one toward the
        /// metered luminance's, half the way in each half-life, lightening and darkening at their
        /// own pace; the first frame takes it at once. A skipped frame keeps the last exposure.
        /// </summary>
        public void Update(RenderTarget source, Ixtarex.Engine.Time time)
        {
            if (SkipFrame)
                return;

            if (sampleTarget == null)
                CreateResources();
            if (!ValidMaterials)
                return;
            if (dirty)
                UpdateParameters();

            Draw(sampleMaterial, source, sampleTarget);
            Draw(histogramMaterial, sampleTarget, histogramTarget);
            Draw(luminanceMaterial, histogramTarget, luminanceTarget);

            if (reset)
            {
                Draw(resetMaterial, luminanceTarget, exposureTarget);
                reset = false;
            }
            else
            {
                mixMaterial.SetParameter("LastExposure", lastExposureTarget.AttachedTexture);
                mixMaterial.SetParameter("LightenFactor", AdaptationFactor(time, lightenHalfLife));
                mixMaterial.SetParameter("DarkenFactor", AdaptationFactor(time, darkenHalfLife));
                Draw(mixMaterial, luminanceTarget, exposureTarget);
            }

            // The new exposure is the last one of the next frame.
            RenderTarget applied = exposureTarget;
            exposureTarget = lastExposureTarget;
            lastExposureTarget = applied;
            CurrentTexture = applied.AttachedTexture;
        }

        /// <summary>
        /// The share of the way to the metered exposure covered in one frame: 1 - 0.5^(dt/halfLife),
        /// e.g. 0.5 when the frame lasts one half-life.
        /// </summary>
        static float AdaptationFactor(Ixtarex.Engine.Time time, float halfLife)
        {
            return 1.0f - (float)System.Math.Pow(0.5, time.Seconds / halfLife);
        }

        static void Draw(Material material, RenderTarget input, RenderTarget output)
        {
            GraphicsDevice.Instance.PushRenderTarget(output);
            GraphicsDevice.Instance.PostProcess(input, material, 0);
            GraphicsDevice.Instance.PopRenderTarget();
        }

        bool ValidMaterials
        {
            get { return sampleMaterial != null && histogramMaterial != null && luminanceMaterial != null && mixMaterial != null && resetMaterial != null; }
        }

        /// <summary>
        /// The passes' materials (the exposure effect's) and targets: one texel a sample, one a
        /// bin, one for the metered luminance and two exposures, the last and the new.
        /// </summary>
        private void CreateResources()
        {
            sampleMaterial = Material.Load("Exposure#Sample");
            histogramMaterial = Material.Load("Exposure#Histogram");
            luminanceMaterial = Material.Load("Exposure#Luminance");
            mixMaterial = Material.Load("Exposure#Mix");
            resetMaterial = Material.Load("Exposure#Reset");

            sampleTarget = RenderTarget.Create("exposureSamples", samplesCount, 1, PixelFormat.R16F, 1, false);
            histogramTarget = RenderTarget.Create("exposureHistogram", binCount, 1, PixelFormat.R16F, 1, false);
            luminanceTarget = RenderTarget.Create("exposureLuminance", 1, 1, PixelFormat.RGBA16F, 1, false);
            lastExposureTarget = RenderTarget.Create("lastExposure", 1, 1, PixelFormat.R16F, 1, false);
            exposureTarget = RenderTarget.Create("exposure", 1, 1, PixelFormat.R16F, 1, false);

            reset = true;
            dirty = true;
        }

        /// <summary>
        /// The settings that changed reach the passes that use them.
        /// </summary>
        private void UpdateParameters()
        {
            luminanceMaterial.SetParameter("DarkIgnore", darkIgnore);
            luminanceMaterial.SetParameter("LightIgnore", lightIgnore);

            foreach (Material material in new[] { mixMaterial, resetMaterial })
            {
                material.SetParameter("MinExposure", minExposure);
                material.SetParameter("MaxExposure", maxExposure);
            }

            dirty = false;
        }

        public Texture CurrentTexture
        {
            get; private set;
        }

        // Avg luminance of scene at the time of exposure adjustment (screen areas out of range are ignored)
        public float MeteredLuminance
        {
            get; private set;
        }

        // Lower bound find by the histogram algorithm
        public float MeteredDark
        {
            get; private set;
        }

        // Higher bound find by the histogram algorithm
        public float MeteredLight
        {
            get; private set;
        }

        public float AppliedLuminance
        {
            get; private set;
        }
        #endregion

        private void UpdateLuminanceValues()
        {

        }

        private void ReleaseResources()
        {
            foreach (Material material in new[] { sampleMaterial, histogramMaterial, luminanceMaterial, mixMaterial, resetMaterial })
                material?.Dispose();
            foreach (RenderTarget target in new[] { sampleTarget, histogramTarget, luminanceTarget, lastExposureTarget, exposureTarget })
                target?.Dispose();

            sampleMaterial = histogramMaterial = luminanceMaterial = mixMaterial = resetMaterial = null;
            sampleTarget = histogramTarget = luminanceTarget = lastExposureTarget = exposureTarget = null;
            CurrentTexture = null;
        }

        public void Dispose()
        {
            // The texture is released at once, before the other resources are released. dirty is
            // then set again, as it is on construction.
            vanDerCorputTexture?.Dispose();

            ReleaseResources();

            dirty = true;
        }
    }
}
