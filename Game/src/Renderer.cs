using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;

namespace Game
{
    /// <summary>
    /// The renderer's settings that the deferred compositor's SSAO pass reads: a plain holder
    /// (the engine's renderer keeps its own; nothing here draws). The values are set by the
    /// game's settings or a level; unset ones are 0. The device and viewport sizes are the
    /// platform's.
    /// </summary>
    public class Renderer
    {
        public static Renderer Instance { get; } = new Renderer();

        /// <summary>
        /// The deferred integration's switches.
        /// </summary>
        public class DeferredIntegrationSettings
        {
            /// <summary>
            /// Draws the deferred targets for debugging only.
            /// </summary>
            public bool Debug { get; set; }
        }

        public DeferredIntegrationSettings DeferredIntegration { get; } = new DeferredIntegrationSettings();

        public int DeviceWidth { get { return PlatformInfo.ScreenPixelWidth; } }
        public int DeviceHeight { get { return PlatformInfo.ScreenPixelHeight; } }
        public Vector2 ViewportSizePx { get { return new Vector2(PlatformInfo.ViewportPixelWidth, PlatformInfo.ViewportPixelHeight); } }

        public static float FOG_DENSITY { get; set; }
        public static float FOG_HEIGHT_DENSITY { get; set; }
        public static float FOG_FALLOFF { get; set; }
        public static float LIGHT_HEIGHT_DENSITY { get; set; }
        public static float LIGHT_FALLOFF { get; set; }
        public static float HeightFadeScale { get; set; }
        public static Vector2 BackgroundMultipliers { get; set; }

        public static Vector2 SSAOFading { get; set; }
        public static float SSAODistanceThreshold { get; set; }
        public static float SSAORange { get; set; }
        public static float SSAODeferredOffsetScale { get; set; }
        public static float SSAONoiseScale { get; set; }
        public static float SSAOMotionFading { get; set; }
        public static float SSAOAngleFading { get; set; }

        public float NoiseAngles { get; set; }
        public Vector2 NoiseOffset { get; set; }
        public Vector2 NoisePreviousDirection { get; set; }

        public float SSAOCutIfNoneAverage { get; set; }
        public float SSAOApplyOutOfFrustumOffScreenEffect { get; set; }
        public float SSAOApplyDistanceFilter { get; set; }
        public float SSAOApplyMaxDistanceFilter { get; set; }
        public float SSAOApplyAberration { get; set; }
        public float SSAOUpscalingQuality { get; set; }
        public float SSAOUpscalingThreshold { get; set; }
        public float SSAOUpscalingBorderLimit { get; set; }
        public float SSAOUpscalingUsageThreshold { get; set; }
        public float SSAOUpscalingMaskBias { get; set; }
    }

    /// <summary>
    /// The render debug switches (debug menu statics) that choose the SSAO pass's technique and
    /// the debug views.
    /// </summary>
    public static class RenderInfoDebug
    {
        [Debug("Render")] public static bool SSAONoBlur { get; set; }
        [Debug("Render")] public static bool SSAONoNoise { get; set; }
        [Debug("Render")] public static bool SSAOBoxDistance { get; set; }
        [Debug("Render")] public static bool SSAONoDistanceRadius { get; set; }
        [Debug("Render")] public static bool SSAOFull { get; set; }
        [Debug("Render")] public static bool SSAOOnly { get; set; }
        [Debug("Render")] public static bool DebugDepth { get; set; }
        [Debug("Render")] public static bool DebugAO { get; set; }
        [Debug("Render")] public static bool DebugMotion { get; set; }
        [Debug("Render")] public static bool DebugTurning { get; set; }
    }

    /// <summary>
    /// What a post modifier shows.
    /// </summary>
    public enum PostModifierEnum
    {
        SHOW_DEPTH_BUFFER,
        RENDER_SSAO_OFF,
        VISUALIZE_SSAO_OUT,
        VISUALIZE_SSAO_MOTION,
        VISUALIZE_SSAO_TURNING,
    }

    /// <summary>
    /// The post modifiers set by name: each name holds the views set on it until it is removed.
    /// </summary>
    public static class PostModifier
    {
        private static readonly Dictionary<string, HashSet<PostModifierEnum>> modifiers = new Dictionary<string, HashSet<PostModifierEnum>>();

        public static IReadOnlyDictionary<string, HashSet<PostModifierEnum>> Modifiers
        {
            get { return modifiers; }
        }

        public static void SetModifier(string name, PostModifierEnum modifier)
        {
            HashSet<PostModifierEnum> set;
            if (!modifiers.TryGetValue(name, out set))
                modifiers[name] = set = new HashSet<PostModifierEnum>();
            set.Add(modifier);
        }

        public static void RemoveModifier(string name)
        {
            modifiers.Remove(name);
        }
    }
}
