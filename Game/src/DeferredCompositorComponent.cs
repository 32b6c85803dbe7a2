/*
 * PostProcess does nothing unless the global switch is on and either SSAO or the renderer's
 * deferred debug is on. With SSAO off but debug on, it only sets the two ping-pong target ids from
 * the pass number. With SSAO on, pass 0 rebuilds or creates the Encoded, GBuffer, SSAOInput and
 * SSAOOutput targets, keyed on the device width last recorded for the source texture. Each pass
 * then sets the debug view modifiers and fills the SSAO material's indexed parameters, textures
 * and technique. The editor properties are write-only and only store values for the next pass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Diagnostics;
using Component = Ixtarex.Engine.Component;

namespace Game
{

    /// <summary>
    /// Post-process stage that makes sure the deferred and SSAO render targets exist on pass 0,
    /// then sets up the SSAO pass's properties on every pass.
    /// </summary>
    [Component("Graphics/PostProcess/Deferred")]
    public class DeferredCompositorComponent : Component, IDeferredRenderer
    {
        private PixelFormat[] formats;
        public PixelFormat[] Formats { get { return formats; } private set { formats = value; } }

        /// <summary>
        /// Static switch checked first in PostProcess; false makes the stage do nothing for every
        /// instance.
        /// </summary>
        public static bool EnableDeferred = true;

        public IPostProcess Compositor { get; }
        public bool PostProcessEnabled { get; }
        public int PostProcessPassCount { get; }
        public string RenderLayer { get; }

        private bool isSsaoEnabled;
        private float ssaoRadiusValue;
        private float ssaoStrengthValue;
        private float motion;
        /// <summary>
        /// Ping-pong ids, set from the pass parity while SSAO is off: pass 3, for example, gives
        /// current 0 and other 1.
        /// </summary>
        private int currentTargetID = 0;
        private int otherTargetID = 1;
        /// <summary>
        /// Last device width and height seen for each source texture handle, filled on pass 0;
        /// Dispose clears both.
        /// </summary>
        private Dictionary<IntPtr, int> previousSourceWidth = new Dictionary<IntPtr, int>();
        private Dictionary<IntPtr, int> previousSourceHeight = new Dictionary<IntPtr, int>();

        private Ixtarex.Engine.Material deferredMat;
        /// <summary>
        /// UpdateSSAOMaterial and setDeferredTechniqueMap do nothing while this is null; Dispose
        /// sets it and the other material and the noise texture to null.
        /// </summary>
        private Ixtarex.Engine.Material ssaoMat;
        private Texture noiseTexture;

        /// <summary>
        /// Enables one technique modifier per debug flag, then picks the technique, SSAO_Full
        /// taking precedence over SSAO_Only and SSAO_Only over SSAO. This method only enables
        /// modifiers, so clearing a flag does not turn off a modifier an earlier call enabled.
        /// </summary>
        void setDeferredTechniqueMap()
        {
            if (ssaoMat != null)
            {
                List<string> techniqueMap = new List<string>();
                if (RenderInfoDebug.SSAONoBlur)
                    techniqueMap.Add("NO_BLUR");
                // This flag is inverted: fast noise is added unless noise is switched off.
                if (!RenderInfoDebug.SSAONoNoise)
                    techniqueMap.Add("FAST_NOISE");
                if (RenderInfoDebug.SSAOBoxDistance)
                    techniqueMap.Add("BOX_DISTANCE");
                if (RenderInfoDebug.SSAONoDistanceRadius)
                    techniqueMap.Add("V_NO_DEPTH_RADIUS");
                techniqueMap.ForEach(technique => ssaoMat.SetTechniqueModifierEnabled(technique, true));
                if (RenderInfoDebug.SSAOFull)
                {
                    ssaoMat.CurrentTechnique = "SSAO_Full";
                }
                else if (RenderInfoDebug.SSAOOnly)
                {
                    ssaoMat.CurrentTechnique = "SSAO_Only";
                }
                else
                {
                    ssaoMat.CurrentTechnique = "SSAO";
                }
            }
        }

        public override void OnStart() { }
        public override void OnActivate() { }

        public override void OnDeactivate() { }


        public override void OnEditorUpdate() { }

        public void Dispose()
        {
            // With the size records cleared, the next pass 0 finds no earlier width and only
            // creates missing targets; it does not dispose any.
            disposeRenderTargets();
            isSsaoEnabled = false;
            deferredMat = null;
            ssaoMat = null;
            noiseTexture = null;
        }

        void disposeRenderTargets()
        {
            previousSourceWidth.Clear();
            previousSourceHeight.Clear();
        }

        public void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
        {
            if (!EnableDeferred || (!isSsaoEnabled && !Renderer.Instance.DeferredIntegration.Debug))
                return;

            // Here SSAO is off, so deferred debug must be on; only the target ids are updated.
            if (!isSsaoEnabled)
            {
                currentTargetID = ((pass + 1) % 2);
                otherTargetID = (pass % 2);
                return;
            }

            int w = Renderer.Instance.DeviceWidth;
            int h = Renderer.Instance.DeviceHeight;

            // Targets are looked up and created only on the first pass; later passes go straight
            // to the property setup.
            if (pass == 0)
            {
                // Create Buffers for Encoded + GBuffer + SSAO src + SSAO (if needed)
                RenderTarget RT = source;

                // Find Encoded RenderTarget (from CompositeRenderer)
                int encodedIndex = renderInfo.FindRenderTarget("Encoded", 0);
                // FindRenderTarget returns -1 for an unknown name, which leaves the target null so
                // that it is created below.
                RenderTarget encodedRT = encodedIndex != -1 ? renderInfo.GetRenderTarget(encodedIndex) : null;

                // Find GBuffer RenderTarget (from CompositeRenderer)
                int gbufferIndex = renderInfo.FindRenderTarget("GBuffer", 0);
                RenderTarget gbufferRT = gbufferIndex != -1 ? renderInfo.GetRenderTarget(gbufferIndex) : null;

                // Find SSAO Input RenderTarget (internal)
                int ssaoInIndex = renderInfo.FindRenderTarget("SSAOInput", 0);
                RenderTarget ssaoInputRT = ssaoInIndex != -1 ? renderInfo.GetRenderTarget(ssaoInIndex) : null;

                // Find SSAO Output RenderTarget (internal)
                int ssaoOutIndex = renderInfo.FindRenderTarget("SSAOOutput", 0);
                RenderTarget ssaoOutputRT = ssaoOutIndex != -1 ? renderInfo.GetRenderTarget(ssaoOutIndex) : null;

                // Rebuild when this source texture was seen before at another device width. For
                // example, if 1280 was recorded and the width is now 1920, all four targets are
                // disposed and recreated at 1920. A first sighting, or a change in height only,
                // keeps them.
                if (previousSourceWidth.ContainsKey(RT.AttachedTexture.Handle) && previousSourceWidth[RT.AttachedTexture.Handle] != w)
                {
                    encodedRT?.Dispose();
                    encodedRT = null;

                    gbufferRT?.Dispose();
                    gbufferRT = null;

                    ssaoInputRT?.Dispose();
                    ssaoInputRT = null;

                    if (isSsaoEnabled)
                    {
                        ssaoOutputRT?.Dispose();
                        ssaoOutputRT = null;
                    }
                }

                // Create Encoded RenderTarget
                if (encodedRT == null)
                {
                    encodedRT = new RenderTarget(w, h, 0, "Encoded");
                    // The Encoded target is device-sized and has no depth buffer.
                    encodedRT.HasDepth = false;
                }

                // Create GBuffer RenderTarget
                if (!Renderer.Instance.DeferredIntegration.Debug)
                {
                    // Reached only when deferred debug is off, so in debug mode no GBuffer is
                    // created here.
                    if (gbufferRT == null)
                    {
                        gbufferRT = new RenderTarget(w, h, 0, "GBuffer");
                    }
                }

                // Create SSAOInput RenderTarget
                Vector2 viewportSize = Renderer.Instance.ViewportSizePx;
                if (ssaoInputRT == null)
                {
                    // The SSAO targets are sized to the viewport in pixels rather than the device,
                    // with the size truncated to int, so a 1279.6 px viewport width gives 1279.
                    ssaoInputRT = new RenderTarget((int)viewportSize.X, (int)viewportSize.Y, PixelFormat.Default, "SSAOInput");
                    ssaoInputRT.HasDepth = false;
                }

                // Create SSAO Output render target
                if (isSsaoEnabled && ssaoOutputRT == null)
                {
                    ssaoOutputRT = new RenderTarget((int)viewportSize.X, (int)viewportSize.Y, PixelFormat.Default, "SSAOOutput");
                    ssaoOutputRT.HasDepth = false;
                }

                // Record the width and height used for this source so that the next pass 0 can
                // detect a width change.
                previousSourceWidth[RT.AttachedTexture.Handle] = w;
                previousSourceHeight[RT.AttachedTexture.Handle] = h;
            }

            // Runs on every pass that gets this far, including pass 0 once its setup is done.
            CompositorSetupGlobalProperties(renderInfo);

        }


        /// <summary>
        /// With SSAO off, the white SSAO modifier is set and then removed again by any AO, motion
        /// or turning debug view. With SSAO on, those debug views are added and the white modifier
        /// is not set. The depth view is set in both cases when its flag is on.
        /// </summary>
        void setModifiers()
        {
            if (RenderInfoDebug.DebugDepth)
            {
                PostModifier.SetModifier("Depth", PostModifierEnum.SHOW_DEPTH_BUFFER);
            }

            if (!isSsaoEnabled)
            {
                PostModifier.SetModifier("SSAO_WHITE", PostModifierEnum.RENDER_SSAO_OFF);

                if (RenderInfoDebug.DebugAO)
                {
                    PostModifier.SetModifier("AO", PostModifierEnum.VISUALIZE_SSAO_OUT);
                    PostModifier.SetModifier("AO", PostModifierEnum.SHOW_DEPTH_BUFFER);
                    PostModifier.RemoveModifier("SSAO_WHITE");

                }

                if (RenderInfoDebug.DebugMotion)
                {
                    PostModifier.SetModifier("MOTION", PostModifierEnum.VISUALIZE_SSAO_MOTION);
                    PostModifier.RemoveModifier("SSAO_WHITE");

                }

                if (RenderInfoDebug.DebugTurning)
                {
                    PostModifier.SetModifier("TURNING", PostModifierEnum.VISUALIZE_SSAO_TURNING);
                    PostModifier.RemoveModifier("SSAO_WHITE");
                }
            }
            else
            {
                if (RenderInfoDebug.DebugAO)
                {
                    PostModifier.SetModifier("AO", PostModifierEnum.VISUALIZE_SSAO_OUT);
                }

                if (RenderInfoDebug.DebugTurning)
                {
                    PostModifier.SetModifier("TURNING", PostModifierEnum.VISUALIZE_SSAO_TURNING);
                }

                if (RenderInfoDebug.DebugMotion)
                {
                    PostModifier.SetModifier("MOTION", PostModifierEnum.VISUALIZE_SSAO_MOTION);
                }
            }

        }

        /// <summary>
        /// The pass's global properties: the debug view modifiers, then the SSAO material's
        /// parameters.
        /// </summary>
        void CompositorSetupGlobalProperties(RenderInfo renderInfo)
        {
            setModifiers();
            UpdateSSAOMaterial(renderInfo);
        }

        /// <summary>
        /// Called on every pass. It fills the material by parameter index, sets the direction,
        /// range and previous direction by name and the noise texture in slot 0, and reapplies the
        /// technique map last.
        /// </summary>
        void UpdateSSAOMaterial(RenderInfo renderInfo)
        {
            if (ssaoMat != null)
            {
                Renderer renderer = Renderer.Instance;
                float fogDensity = Renderer.FOG_DENSITY;
                Vector2 aoFading = Renderer.SSAOFading;

                float angles = renderer.NoiseAngles;
                Vector2 rand = renderer.NoiseOffset;

                ssaoMat.CurrentTechnique = isSsaoEnabled ? (RenderInfoDebug.SSAOOnly ? "SSAO_Only" : "SSAO") : "SSAO_Off";

                ssaoMat.SetParam(0, ssaoRadiusValue);
                ssaoMat.SetParam(1, ssaoStrengthValue);
                ssaoMat.SetParam(2, Renderer.SSAODistanceThreshold);
                ssaoMat.SetParam(3, Renderer.SSAORange);
                ssaoMat.SetParam(4, Renderer.SSAODeferredOffsetScale);

                Vector2 screenSize = renderer.ViewportSizePx;
                float TextureFilmGrain = 1024;
                // The noise is scaled against a 1024 px reference: a 1920x1080 viewport with a
                // noise scale of 1 gives (1.875, 1.0546875).
                Vector2 noiseScale = Renderer.SSAONoiseScale * screenSize / TextureFilmGrain;

                ssaoMat.SetParam(5, noiseScale.X, noiseScale.Y, 0); // Noise scale
                ssaoMat.SetParam(6, fogDensity); // Fog density

                ssaoMat.SetParam(7, Renderer.HeightFadeScale); // Height fade scale

                ssaoMat.SetParam(8, 0); // Bypass FXAA

                ssaoMat.SetParam(10, Renderer.FOG_HEIGHT_DENSITY); // Fog height density
                ssaoMat.SetParam(11, Renderer.FOG_FALLOFF); // Fog falloff
                ssaoMat.SetParam(13, Renderer.LIGHT_HEIGHT_DENSITY); // Light height density
                ssaoMat.SetParam(14, Renderer.LIGHT_FALLOFF); // Light falloff
                ssaoMat.SetParam(15, aoFading.X, aoFading.Y);
                ssaoMat.SetParam(16, Renderer.SSAOMotionFading);
                ssaoMat.SetParam(17, Renderer.SSAOAngleFading);


                // The noise angle, taken in radians, becomes a unit direction: an angle of 0 gives
                // (1, 0).
                Vector2 v2 = new Vector2((float)System.Math.Cos(angles), (float)System.Math.Sin(angles));
                ssaoMat.SetParameter("Direction", v2);
                ssaoMat.SetParameter("Range", rand);
                ssaoMat.SetParameter("PreviousDirection", renderer.NoisePreviousDirection);
                Vector2 bgMultipliers = Renderer.BackgroundMultipliers;
                ssaoMat.SetParam(17, bgMultipliers.X, bgMultipliers.Y); // Background multipliers

                //Cut if none average, out if distance, distanceMax, aberration
                ssaoMat.SetParam(18, new Vector4(renderer.SSAOCutIfNoneAverage, renderer.SSAOApplyOutOfFrustumOffScreenEffect,
                                                 renderer.SSAOApplyDistanceFilter, renderer.SSAOApplyMaxDistanceFilter));
                ssaoMat.SetParam(19, new Vector4(renderer.SSAOApplyAberration, 0, 0, 0));
                // Indices 20 and 21 carry the upscaling settings; the last component of 21 is 0.
                ssaoMat.SetParam(20, renderer.SSAOUpscalingQuality, renderer.SSAOUpscalingThreshold, renderer.SSAOUpscalingBorderLimit);
                ssaoMat.SetParam(21, renderer.SSAOUpscalingUsageThreshold, renderer.SSAOUpscalingMaskBias, 0);
                ssaoMat.SetTexture(0, noiseTexture);
                setDeferredTechniqueMap();
            }
        }
        /// <summary>
        /// Write-only editor properties whose setters only store the value for the next pass;
        /// Radius and Strength are marked EnabledIf on ssaoEnabled.
        /// </summary>
        [Category("010.SSAO")]
        [Description("Enabled")]
        [DefaultValue(false)]
        public bool ssaoEnabled { set { isSsaoEnabled = value; } }

        [Category("010.SSAO")]
        [Description("Radius")]
        [DefaultValue(5f)]
        [EnabledIf("ssaoEnabled")]
        public float ssaoRadius { set { ssaoRadiusValue = value; } }

        [Category("010.SSAO")]
        [Description("Strength")]
        [DefaultValue(3f)]
        [EnabledIf("ssaoEnabled")]
        public float ssaoStrength { set { ssaoStrengthValue = value; } }
    }
}
