/*
 * Holds the exposure settings of a post-process component and applies them per camera.
 * UpdateExposure finds or makes the Exposure for the camera's native pointer, copies every setting
 * into it, runs its metering and adaptation over the world's frame time, and publishes the result
 * as ExposureTexture. OnCreate must run before the first UpdateExposure, since it makes the camera
 * dictionary that OnDestroy later empties after disposing each entry.
 */
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
    [Component("Graphics/Post Process/Exposure")]
    public class ExposureComponent : Component, IExposureCompensated, IFastAccess {
        #region Fields

        float lightenHalfLifeSec = 0.6f; // in seconds
        float darkenHalfLifeSec = 0.6f; // in seconds
        /// <summary>
        /// These defaults are copied into each Exposure on every update, so they replace its own
        /// 0.25 to 16 range: the floor is 1/512 = 0.001953125 and the ceiling 16 × 16 = 256.
        /// </summary>
        float minExposure = 1.0f / 512.0f;
        float maxExposure = 16f * 16.0f;
        float darkIgnore = 0.10f;
        float lightIgnore = 0.1f;

        float exposureCompensation = 0f;
        float absoluteExposureIso100 = 59.73127686f;

        ExposureModes exposureMode = ExposureModes.Automatic;

        Texture blackTexture;

        /// <summary>
        /// One Exposure per camera, so each camera adapts on its own history; the entries are
        /// disposed and cleared in OnDestroy.
        /// </summary>
        System.Collections.Generic.Dictionary<IntPtr, Exposure> exposures;

        ToneMap toneMap;

        #endregion

        #region Bookkeeping

        protected override void OnCreate()
        {
            exposures = new Dictionary<IntPtr, Exposure>();
        }

        protected override void OnDestroy()
        {
            foreach (KeyValuePair<IntPtr, Exposure> kv in exposures) {
                kv.Value.Dispose();
            }
            exposures.Clear();

            blackTexture?.Dispose();
        }
        #endregion

        #region Properties

        public Ixtarex.Engine.Time LightenHalfLife
        {
            set
            {
                lightenHalfLifeSec = value.Seconds;
            }
        }

        public Ixtarex.Engine.Time DarkenHalfLife
        {
            set
            {
                darkenHalfLifeSec = value.Seconds;
            }
        }

        public float MinExposure
        {
            get { return minExposure; }
            set
            {
                minExposure = value;
            }
        }

        public float MaxExposure
        {
            get { return maxExposure; }
            set
            {
                maxExposure = value;
            }
        }
        

        public float DarkIgnore
        {
            get { return darkIgnore; }
            set
            {
                darkIgnore = value;
            }
        }

        public float LightIgnore
        {
            get { return lightIgnore; }
            set
            {
                lightIgnore = value;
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

        [TemplateIgnore(true)]
        [EnabledIf("AutoExposureEnabled")]
        public float ExposureCompensation
        {
            set
            {
                exposureCompensation = value;
            }
        }
        [TemplateIgnore(true)]
        [EnabledIf("AutoExposureDisabled")]
        public float AbsoluteExposureIso100
        {
            set
            {
                absoluteExposureIso100 = value;
            }
        }

        [TemplateIgnore(true)]
        public ExposureModes ExposureMode
        {
            set
            {
                exposureMode = value;
            }
        }

        /// <summary>
        /// Private, but named by the EnabledIf attribute on AbsoluteExposureIso100, as
        /// AutoExposureEnabled is named on ExposureCompensation, so renaming either breaks that
        /// link; exactly one of the two is true for any mode.
        /// </summary>
        bool AutoExposureDisabled
        {
            get { return exposureMode != ExposureModes.Automatic; }
        }

        public bool AutoExposureEnabled
        {
            get { return exposureMode == ExposureModes.Automatic; }
        }

        public bool AutoExposureUpdateEnabled { get; } = false;

        public ToneMap ToneMap { get { return toneMap; } }

        #endregion

        /// <summary>
        /// Meters the source for the camera being drawn (one Exposure per camera handle, made at
        /// its first frame, its metered values kept on the device) with this component's settings,
        /// and adapts its exposure over the world's frame time.
        /// </summary>
        public void UpdateExposure(RenderTarget source, RenderInfo renderInfo)
        {
            Exposure exposure;
            // The key is the camera's Self pointer, so wrappers that share one pointer share one
            // Exposure.
            IntPtr camera = ((INativeReference)renderInfo.Camera).Self;
            if (!exposures.TryGetValue(camera, out exposure))
            {
                // A new Exposure builds its passes on its first Update and runs the reset pass
                // there, so a newly seen camera starts at its metered exposure rather than
                // adapting toward it.
                exposure = new Exposure(false);
                exposures[camera] = exposure;
            }

            // All six settings are copied on each call; Exposure marks itself dirty only when a
            // value differs, so unchanged values do not re-upload material parameters.
            exposure.LightenHalfLife = lightenHalfLifeSec;
            exposure.DarkenHalfLife = darkenHalfLifeSec;
            exposure.MinExposure = minExposure;
            exposure.MaxExposure = maxExposure;
            exposure.DarkIgnore = darkIgnore;
            exposure.LightIgnore = lightIgnore;

            // World.DeltaTime drives adaptation: with a 0.6 s half-life and a 0.0167 s frame, the
            // mix factor is 1 - 0.5^(0.0167/0.6), about 0.019.
            exposure.Update(source, World.DeltaTime);
            // Overwritten by each camera's update, so it holds the texture of whichever camera was
            // updated last; it is null until an Exposure completes a frame, because Update returns
            // early on a skipped frame or when materials are missing.
            ExposureTexture = exposure.CurrentTexture;
        }

        /// <summary>
        /// The exposure of the last updated camera, for the tone map to apply.
        /// </summary>
        public Texture ExposureTexture { get; private set; }

        public override void OnRender(RenderInfo renderInfo)
        {
            
        }

        #region Aspect-generated code

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        #endregion
    }
}
