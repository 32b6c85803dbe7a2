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

        public void Update(RenderTarget source, Ixtarex.Engine.Time time)
        {
            return;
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

        public float AppliedLumiance
        {
            get; private set;
        }
        #endregion

        private void UpdateLuminanceValues()
        {

        }

        private void ReleaseResources() { }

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
