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
        /// 1/512 = 0.001953125 and 16 × 16 = 256, a wider range than the 0.25 to 16 default in
        /// Exposure.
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
        /// Holds one Exposure per native handle key.
        /// </summary>
        System.Collections.Generic.Dictionary<IntPtr, Exposure> exposures;

        ToneMap toneMap;

        #endregion

        #region Bookkeeping

        protected override void OnCreate()
        {
        }

        protected override void OnDestroy()
        {
            // Each Exposure is disposed before the map is cleared, so its render resources are
            // released and not merely dropped.
            foreach (KeyValuePair<IntPtr, Exposure> kv in exposures) {
                kv.Value.Dispose();
            }
            exposures.Clear();

            blackTexture?.Dispose();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Setters here store values without a change check or dirty flag.
        /// </summary>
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
            set
            {
                minExposure = value;
            }
        }

        public float MaxExposure
        {
            set
            {
                maxExposure = value;
            }
        }
        

        public float DarkIgnore
        {
            set
            {
                darkIgnore = value;
            }
        }

        public float LightIgnore
        {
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

        /// <summary>
        /// EnabledIf refers to these properties by string, so renaming AutoExposureEnabled or
        /// AutoExposureDisabled breaks the link.
        /// </summary>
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
        /// Any mode other than Automatic counts as manual, so exactly one of the two flags is true.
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

        public void UpdateExposure(RenderTarget source, RenderInfo renderInfo)
        {
            
        }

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
