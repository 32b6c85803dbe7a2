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
    /// then clears the deferred colour targets on every pass.
    /// </summary>
    [Component("Graphics/PostProcess/Deferred")]
    public class DeferredCompositorComponent : Component, IDeferredRenderer
    {
        private PixelFormat[] formats;
        public PixelFormat[] Formats { get { return formats; } private set { formats = value; } }

        public static bool EnableDeferred = true;

        public IPostProcess Compositor { get; }
        public bool PostProcessEnabled { get; }
        public int PostProcessPassCount { get; }
        public string RenderLayer { get; }

        private bool isSsaoEnabled;
        private float ssaoRadiusValue;
        private float ssaoStrengthValue;
        private float motion;
        private int currentTargetID = 0;
        private int otherTargetID = 1;
        /// <summary>
        /// Keyed by the native pointer of the render info's target. The width stored after pass 0
        /// is compared on the next pass 0 to decide whether the targets must be rebuilt.
        /// </summary>
        private Dictionary<IntPtr, int> previousSourceWidth = new Dictionary<IntPtr, int>();
        private Dictionary<IntPtr, int> previousSourceHeight = new Dictionary<IntPtr, int>();

        private Ixtarex.Engine.Material deferredMat;
        private Ixtarex.Engine.Material ssaoMat;
        private Texture noiseTexture;

        /// <summary>
        /// Rebuilds the technique map from the debug flags on each call. FAST_NOISE is on unless
        /// SSAONoNoise is set. SSAOFull takes precedence over SSAOOnly.
        /// </summary>
        void setDeferredTechniqueMap()
        {
            if (ssaoMat != null)
            {
                List<string> techniqueMap = new List<string>();
                if (RenderInfoDebug.SSAONoBlur)
                    techniqueMap.Add("NO_BLUR");
                if (!RenderInfoDebug.SSAONoNoise)
                    techniqueMap.Add("FAST_NOISE");
                if (RenderInfoDebug.SSAOBoxDistance)
                    techniqueMap.Add("BOX_DISTANCE");
                if (RenderInfoDebug.SSAONoDistanceRadius)
                    techniqueMap.Add("V_NO_DEPTH_RADIUS");
                ssaoMat.TechniqueMap = techniqueMap.ToArray();
                if (RenderInfoDebug.SSAOFull)
                {
                    ssaoMat.Style = "SSAO_Full";
                }
                else if (RenderInfoDebug.SSAOOnly)
                {
                    ssaoMat.Style = "SSAO_Only";
                }
                else
                {
                    ssaoMat.Style = "SSAO";
                }
            }
        }

        public override void OnStart() { }
        public override void OnActivate() { }

        public override void OnDeactivate() { }


        public override void OnEditorUpdate() { }

        /// <summary>
        /// Clearing the size cache makes the next pass 0 treat every source as new, so no
        /// width-change disposal happens on that pass.
        /// </summary>
        public void Dispose()
        {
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
            // Does nothing unless deferred is enabled and either SSAO or deferred debug is on.
            if (!EnableDeferred || (!Renderer.SSAOEnabled && !Renderer.Instance.DeferredIntegration.Debug))
                return;

            // In debug-only mode just the ping-pong IDs advance. Pass 0 gives current 1 and other
            // 0; pass 1 gives current 0 and other 1.
            if (!Renderer.SSAOEnabled)
            {
                currentTargetID = ((pass + 1) % 2);
                otherTargetID = (pass % 2);
                return;
            }

            //Disable Sandbox rendering to avoid recursion
            bool oldSandbox = RenderInfo.SandboxEnabled;
            RenderInfo.SandboxEnabled = false;

            int w = Renderer.Instance.DeviceWidth;
            int h = Renderer.Instance.DeviceHeight;

            // Targets are looked up and created only on pass 0; later passes reuse them.
            if (pass == 0)
            {
                // Create Buffers for Encoded + GBuffer + SSAO src + SSAO (if needed)
                RenderTarget RT = renderInfo.RenderTarget;

                // Find Encoded RenderTarget (from CompositeRenderer)
                int encodedIndex = renderInfo.FindRenderTarget("Encoded", 0);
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

                // Only the width is compared, so a height-only change keeps the old targets. A
                // source seen for the first time has no entry and disposes nothing. SSAOOutput is
                // only disposed when SSAO quality is not OFF.
                if (previousSourceWidth.ContainsKey(RT.NativePointer) && previousSourceWidth[RT.NativePointer] != w)
                {
                    encodedRT?.Dispose();
                    encodedRT = null;

                    gbufferRT?.Dispose();
                    gbufferRT = null;

                    ssaoInputRT?.Dispose();
                    ssaoInputRT = null;

                    if (Renderer.Instance.SSAOQuality != SSAOQualityEnum.OFF)
                    {
                        ssaoOutputRT?.Dispose();
                        ssaoOutputRT = null;
                    }
                }

                // Create Encoded RenderTarget
                if (encodedRT == null)
                {
                    // Encoded is sized from the device size, while the SSAO targets below use the
                    // viewport pixel size.
                    encodedRT = new RenderTarget((int)(w), (int)(h), 0, "Encoded");
                    encodedRT.DepthBuffer = false;
                }

                // Create GBuffer RenderTarget
                if (!Renderer.Instance.DeferredIntegration.Debug)
                {
                    if (gbufferRT == null)
                    {
                        gbufferRT = new RenderTarget((int)(w), (int)(h), 0, "GBuffer");
                        gbufferRT.DepthFormat = DepthFormatEnum.ReadableDefaultShadowMapping;
                        gbufferRT.ReRenderMode = RenderTargetReRenderModeEnum.Never;
                        PixelFormat[] NormalTexturePF = { PixelFormat.UInt };
                        // The normal texture is sized in native pixels through
                        // LogicToNativePixelSize, unlike the target itself.
                        int normalTextureID = gbufferRT.AddTexture(Utility.LogicToNativePixelSize(w), Utility.LogicToNativePixelSize(h), NormalTexturePF);
                        gbufferRT.SetClearColor(normalTextureID, ColorFormat.Black);
                    }
                }

                // Create SSAOInput RenderTarget
                Vector2 viewportSize = Renderer.Instance.ViewportSizePx;
                // Viewport sizes are truncated to int, so 1280.6 x 720.4 gives 1280 x 720.
                if (ssaoInputRT == null)
                {
                    ssaoInputRT = new RenderTarget((int)viewportSize.X, (int)viewportSize.Y, PixelFormat.Color, "SSAOInput");
                    ssaoInputRT.DepthBuffer = false;
                    ssaoInputRT.ReRenderMode = RenderTargetReRenderModeEnum.Never;
                }

                // Create SSAO Output render target
                if (Renderer.Instance.SSAOQuality != SSAOQualityEnum.OFF && ssaoOutputRT == null)
                {
                    ssaoOutputRT = new RenderTarget((int)viewportSize.X, (int)viewportSize.Y, PixelFormat.Color, "SSAOOutput");
                    ssaoOutputRT.DepthBuffer = false;
                    ssaoOutputRT.ReRenderMode = RenderTargetReRenderModeEnum.Never;
                }

                // Recorded after creation, so the next pass 0 compares against the size these
                // targets were built for.
                previousSourceWidth[RT.NativePointer] = w;
                previousSourceHeight[RT.NativePointer] = h;
            }

            CompositorSetupGlobalProperties(renderInfo);

            //Enable deferred targets
            if (source != null)
            {
                source.SetTarget(0);
                source.Enable(1, 1);
                renderInfo.Graphics.DepthMask = true;
                renderInfo.Graphics.ClearTarget = ClearTargetEnum.COLOR | ClearTargetEnum.DEPTH | ClearTargetEnum.COLOR1;
                renderInfo.Graphics.ClearColor = ColorFormat.Transparent;
                // When the source has a depth buffer, the mask bits shift up by one: with depth
                // this gives 0b110 = 6, without it 0b011 = 3.
                renderInfo.Graphics.ColorMask = 1 << (0 + (source.HasDepthBuffer ? 1 : 0));
                renderInfo.Graphics.ColorMask |= 1 << (1 + (source.HasDepthBuffer ? 1 : 0));
                renderInfo.Graphics.Clear();
            }

            // Film grain is zeroed on every render target on every call, not just the ones created
            // here.
            for (int i = 0; i < renderInfo.RenderTargetCount; i++)
                renderInfo.GetRenderTarget(i).FilmGrainSize = 0;

            // Must stay the last step so the sandbox flag is restored. The early returns above
            // happen before it is changed.
            RenderInfo.SandboxEnabled = oldSandbox;
        }


        /// <summary>
        /// When SSAO is off, SSAO_WHITE is set first, and any active AO, motion or turning debug
        /// view removes it again.
        /// </summary>
        void setModifiers()
        {
            if (RenderInfoDebug.DebugDepth)
            {
                PostModifier.SetModifier("Depth", PostModifierEnum.SHOW_DEPTH_BUFFER);
            }

            if (!Renderer.SSAOEnabled)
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

        void UpdateSSAOMaterial(RenderInfo renderInfo)
        {
            if (ssaoMat != null)
            {
                Renderer renderer = Renderer.Instance;
                float fogDensity = Renderer.FOG_DENSITY;
                Vector2 aoFading = Renderer.SSAOFading;
                RenderInfo mainRenderInfo = renderer.GetRenderInfo(RenderInfo.MAIN_RENDER_INFO);

                float angles = renderer.NoiseAngles;
                Vector2 rand = renderer.NoiseOffset;

                ssaoMat.Style = Renderer.SSAOEnabled ? (RenderInfoDebug.SSAOOnly ? "SSAO_Only" : "SSAO") : "SSAO_Off";

                ssaoMat.SetParam(0, Renderer.SSAORadius);
                ssaoMat.SetParam(1, Renderer.SSAOStrength);
                ssaoMat.SetParam(2, Renderer.SSAODistanceThreshold);
                ssaoMat.SetParam(3, Renderer.SSAORange);
                ssaoMat.SetParam(4, Renderer.SSAODeferredOffsetScale);

                Vector2 screenSize = renderer.ViewportSizePx;
                float TextureFilmGrain = 1024;
                // Noise tiles per 1024 pixels. A scale of 1 on a 2048 x 1024 viewport gives (2,
                // 1).
                Vector2 noiseScale = Renderer.SSAONoiseScale * screenSize / TextureFilmGrain;

                ssaoMat.SetParam(5, noiseScale.X, noiseScale.Y, 0); // Noise scale
                ssaoMat.SetParam(6, fogDensity); // Fog density

                EnvironmentInfo envInfo = renderInfo.Scene.Environment;

                ssaoMat.SetParam(7, Renderer.HeightFadeScale); // Height fade scale

                ssaoMat.SetParam(8, 0); // Bypass FXAA

                ssaoMat.SetParam(9, envInfo.FogMode);

                ssaoMat.SetParam(10, Renderer.FOG_HEIGHT_DENSITY); // Fog height density
                ssaoMat.SetParam(11, Renderer.FOG_FALLOFF); // Fog falloff
                ssaoMat.SetParam(12, envInfo.LightMode1);
                ssaoMat.SetParam(13, Renderer.LIGHT_HEIGHT_DENSITY); // Light height density
                ssaoMat.SetParam(14, Renderer.LIGHT_FALLOFF); // Light falloff
                ssaoMat.SetParam(15, aoFading.X, aoFading.Y);
                ssaoMat.SetParam(16, Renderer.SSAOMotionFading);
                ssaoMat.SetParam(17, Renderer.SSAOAngleFading);


                // With several cameras, the main camera's view-projection is combined with the
                // inverse of this camera's. Otherwise the inverse view of the camera is used
                // directly.
                if (renderInfo.Scene is MultiCameraScene && renderInfo.Scene.RenderInfoList.Length > 1)
                {
                    RenderInfo main = renderInfo.Scene.RenderInfoList[RenderInfo.MAIN_RENDER_INFO];
                    RenderCamera cam = renderInfo.RenderCamera;
                    Matrix curM = Matrix.Mul(Matrix.Mul(main.RenderCamera.MatrixInfo.matrixView, main.RenderCamera.MatrixInfo.matrixProjection), Matrix.Mul(cam.MatrixInfo.matrixView, cam.MatrixInfo.matrixProjection).CoordinateInv());
                    Matrix preM = Matrix.Mul(cam.MatrixInfo.previousMatrixView, cam.MatrixInfo.matrixProjection);
                    ssaoMat.View2World = curM;
                    ssaoMat.World2Camera = preM;
                }
                else
                {
                    ssaoMat.View2World = renderInfo.RenderCamera.MatrixInfo.matrixView.CoordinateInv();
                    ssaoMat.World2Camera = renderInfo.RenderCamera.MatrixInfo.previousMatrixView;
                }

                // System.Math takes radians, so NoiseAngles = 0 gives direction (1, 0).
                Vector2 v2 = new Vector2((float)System.Math.Cos(angles), (float)System.Math.Sin(angles));
                ssaoMat.Direction = v2;
                ssaoMat.Range = rand;
                ssaoMat.PreviousDirection = renderer.NoisePreviousDirection;
                Vector2 bgMultipliers = Renderer.BackgroundMultipliers;
                ssaoMat.SetParam(17, bgMultipliers.X, bgMultipliers.Y); // Background multipliers

                //Cut if none average, out if distance, distanceMax, aberration
                ssaoMat.SetParam(18, new Vector4(renderer.SSAOCutIfNoneAverage, renderer.SSAOApplyOutOfFrustumOffScreenEffect,
                                                 renderer.SSAOApplyDistanceFilter, renderer.SSAOApplyMaxDistanceFilter));
                ssaoMat.SetParam(19, new Vector4(renderer.SSAOApplyAberration, 0, 0, 0));
                ssaoMat.SetParam(20, renderer.SSAOUpscalingQuality, renderer.SSAOUpscalingThreshold, renderer.SSAOUpscalingBorderLimit);
                ssaoMat.SetParam(21, renderer.SSAOUpscalingUsageThreshold, renderer.SSAOUpscalingMaskBias, 0);
                ssaoMat.SetTexture(0, noiseTexture);
                setDeferredTechniqueMap();
            }
        }
        /// <summary>
        /// Write-only editor properties. The EnabledIf attributes below refer to this property by
        /// its name string, so renaming it breaks them.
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
