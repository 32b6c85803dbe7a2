/*
 * Settings for a light's intensity range and for two optional effects, a pulse and a flicker, are
 * written by token through IFastAccess.SetFastValue or edited in a property grid. In the grid,
 * Category groups the settings and EnabledIf ties each effect's settings to its on/off switch.
 * Run-time state kept between calls sits beside the settings: an OmniLightGameComponent reference,
 * a variation time and delay, a flicker flag and an intensity target. The engine reaches the
 * component through the OnPostStart and OnUpdate overrides.
 */
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using Component = Ixtarex.Engine.Component;
namespace Game
{
    internal class LightAnimatorComponent : Component, IFastAccess
    {
        /// <summary>
        /// Static, so one map per class is shared by every instance.
        /// </summary>
        private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        #region Base
        private float minIntensity;
        private float maxIntensity;
        #endregion // Base
        #region Pulse
        private bool isPulseEnabled;
        private float pulsePhase;
        private float pulseFrequency;
        private float pulseSaturation;
        #endregion // Pulse
        #region Flicker
        private bool isFlickerEnabled;
        private float flickerLerpSpeed;
        private float minVariationDelay;
        private float maxVariationDelay;
        #endregion // Flicker
        /// <summary>
        /// No property writes these five fields, so they hold values carried between calls rather
        /// than user settings.
        /// </summary>
        private OmniLightGameComponent omni;
        private float currentVariationTime;
        private float currentVariationDelay;
        private bool flickerState;
        private float intensityTarget;
        #region Base
        /// <summary>
        /// The numeric prefixes 000, 001 and 002 in the Category names make an alphabetically
        /// sorted property grid list Base, then Pulse, then Flicker.
        /// </summary>
        [Category("000.Base")]
        public float intensityMin { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set {; } }
        [Category("000.Base")]
        public float intensityMax { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set {; } }
        #endregion // Base
        #region Pulse
        [Category("001.Pulse")]
        public bool enablePulse { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set {; } }
        /// <summary>
        /// EnabledIf names its controlling property by string, so renaming enablePulse means
        /// updating this string on phase, frequency and saturation as well.
        /// </summary>
        [Category("001.Pulse")]
        [EnabledIf("enablePulse")]
        public float phase { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set {; } }
        [Category("001.Pulse")]
        [EnabledIf("enablePulse")]
        public float frequency { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set {; } }
        [Category("001.Pulse")]
        [EnabledIf("enablePulse")]
        public float saturation { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set {; } }
        #endregion // Pulse
        #region Flicker
        [Category("002.Flicker")]
        public bool enableFlicker { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set {; } }
        /// <summary>
        /// This uses the same string link as the pulse group: intensityLerpSpeed and both delay
        /// bounds refer to enableFlicker by name.
        /// </summary>
        [Category("002.Flicker")]
        [EnabledIf("enableFlicker")]
        public float intensityLerpSpeed { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set {; } }
        /// <summary>
        /// Each delay bound has its own token, so the two can arrive in either order, and
        /// SetFastValue never compares them with each other.
        /// </summary>
        [Category("002.Flicker")]
        [EnabledIf("enableFlicker")]
        public float variationDelayMin { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set {; } }
        [Category("002.Flicker")]
        [EnabledIf("enableFlicker")]
        public float variationDelayMax { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set {; } }
        #endregion // Flicker
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnPostStart()
        {
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LightAnimatorComponent()
        {
        }
        /// <summary>
        /// Ten tokens map onto the ten public settings. The first match wins, an unmatched token or
        /// a negative level does nothing, and only level &gt;= 0 is a real test because every int
        /// is &lt;= int.MaxValue.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            {
                // Float and bool properties need exactly that boxed type. A boxed int 1 sent for
                // intensityMin throws InvalidCastException, and a null throws
                // NullReferenceException when it is unboxed.
                if (token == 358990734 && level >= 0 && level <= int.MaxValue) this.intensityMin = (((float)(value)));
                else if (token == -483831315 && level >= 0 && level <= int.MaxValue) this.intensityMax = (((float)(value)));
                else if (token == -398242098 && level >= 0 && level <= int.MaxValue) this.enablePulse = (((bool)(value)));
                else if (token == 93499081 && level >= 0 && level <= int.MaxValue) this.phase = (((float)(value)));
                else if (token == -628612508 && level >= 0 && level <= int.MaxValue) this.frequency = (((float)(value)));
                else if (token == 550481868 && level >= 0 && level <= int.MaxValue) this.saturation = (((float)(value)));
                else if (token == 241419390 && level >= 0 && level <= int.MaxValue) this.enableFlicker = (((bool)(value)));
                else if (token == 140186337 && level >= 0 && level <= int.MaxValue) this.intensityLerpSpeed = (((float)(value)));
                else if (token == -1019598386 && level >= 0 && level <= int.MaxValue) this.variationDelayMin = (((float)(value)));
                else if (token == -9717479 && level >= 0 && level <= int.MaxValue) this.variationDelayMax = (((float)(value)));
            }
        }
    }
}
