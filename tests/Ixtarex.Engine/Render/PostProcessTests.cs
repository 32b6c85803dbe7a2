/*
 * Builds cameras with post-process components from templates, runs one frame of their chain and
 * checks the native renderer's record. That covers which materials were drawn, in what order, and
 * with which parameter values, source and target textures. RunChain makes the camera the world's
 * main camera and drives a fresh PostProcessManager through one begin, one render layer and one
 * end. It then restores the previous main camera. The draw record grows across every test in the
 * collection, so each test works with indices counted from the draw count taken before its run.
 * Static switches such as BloomComponent.Enable are set just around a run and cleared after it,
 * because every test shares them.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class PostProcessTests
    {
        // What the renderer stand-in was handed: its record of post-process draws, and the values
        // set on a material.
        [DllImport("__Internal")] static extern int GraphicsDevice_GetDrawCount();
        [DllImport("__Internal")] static extern IntPtr GraphicsDevice_GetDrawMaterial(int index);
        [DllImport("__Internal")] static extern IntPtr Material_GetFileName_private(IntPtr material);
        /// <summary>
        /// A parameter name is first turned into an id, and the typed getters below take that id.
        /// </summary>
        [DllImport("__Internal")] static extern int Material_GetParameterId_private(IntPtr material, string name);
        [DllImport("__Internal")] static extern float Material_GetValueFloat_private(IntPtr material, int id);
        /// <summary>
        /// Fills count floats into ret, so the caller sizes the array.
        /// </summary>
        [DllImport("__Internal")] static extern void Material_GetValueFloatArray_private(IntPtr material, int id, float[] ret, int count);
        [DllImport("__Internal")] static extern void Material_GetValueVector3_private(IntPtr material, int id, float[] ret);
        [DllImport("__Internal")] static extern Matrix4 Material_GetValueMatrix4_private(IntPtr material, int id);
        [DllImport("__Internal")] static extern IntPtr Material_GetValueTexture_private(IntPtr material, int id);
        [DllImport("__Internal")] static extern IntPtr GraphicsDevice_GetDrawSource(int index);
        [DllImport("__Internal")] static extern IntPtr GraphicsDevice_GetDrawTarget(int index);

        readonly EngineFixture fixture;

        public PostProcessTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void CameraPostProcessesRunInTheirOrderAndHandTheRendererTheirValues()
        {
            var camera = RenderTemplates.Create(fixture.World, @"{ ""Name"": ""PostCamera"", ""Components"": [
                { ""$entries"": [ ""CameraComponent|TypeName"" ], ""Enabled"": true },
                { ""$entries"": [ ""GaussianBlur|TypeName"" ], ""Enabled"": true, ""SigmaHorizontal"": 1.0, ""SigmaVertical"": 2.0 },
                { ""$entries"": [ ""IronSightDOFPostProcess|TypeName"" ], ""Enabled"": true, ""Intensity"": 0.5 } ] }");
            int first = RunChain(camera);

            // The blur draws its horizontal then its vertical pass; the depth of field comes last.
            Assert.Equal(first + 3, GraphicsDevice_GetDrawCount());
            // Exactly three draws are expected: two blur passes and one depth-of-field pass, so
            // nothing else on the camera drew.
            IntPtr horizontal = GraphicsDevice_GetDrawMaterial(first);
            Assert.EndsWith("GaussianBlur_Horizontal.bdae#GaussianBlur", Marshal.PtrToStringAnsi(Material_GetFileName_private(horizontal)));
            Assert.EndsWith("GaussianBlur_Vertical.bdae#GaussianBlur", Marshal.PtrToStringAnsi(Material_GetFileName_private(GraphicsDevice_GetDrawMaterial(first + 1))));
            IntPtr depthOfField = GraphicsDevice_GetDrawMaterial(first + 2);
            // This material's file name is the bare name, while the blur materials are matched by
            // the end of a longer path.
            Assert.Equal("IronSightDOF", Marshal.PtrToStringAnsi(Material_GetFileName_private(depthOfField)));
            Assert.Equal(0.5f, Material_GetValueFloat_private(depthOfField, Material_GetParameterId_private(depthOfField, "Intensity")));

            // Gaussian weights exp(-x²/2σ²) around the centre tap, the 15 taps given twice.
            var weights = new float[30];
            Material_GetValueFloatArray_private(horizontal, Material_GetParameterId_private(horizontal, "gBlurFilterH"), weights, weights.Length);
            // Index 7 is the centre of the first copy and has weight 1. With SigmaHorizontal 1 the
            // next tap is exp(-1²/(2·1²)) = exp(-0.5) ≈ 0.6065. Index 21 is index 6 of the second
            // copy (6 + 15).
            Assert.Equal(1f, weights[7]);
            Assert.Equal((float)System.Math.Exp(-0.5), weights[8], 5);
            Assert.Equal(weights[6], weights[21]);
            camera.Destroy();
        }

        [Fact]
        public void ToneMapBlursTheBloomWithGaussianKernelsAndAddsIt()
        {
            var camera = RenderTemplates.Create(fixture.World, @"{ ""Name"": ""BloomCamera"", ""Components"": [
                { ""$entries"": [ ""CameraComponent|TypeName"" ], ""Enabled"": true },
                { ""$entries"": [ ""ToneMap|TypeName"" ], ""Enabled"": true },
                { ""$entries"": [ ""BloomComponent|TypeName"" ], ""Enabled"": true } ] }");
            // The component takes its defaults as it is created; its advanced settings come after.
            var bloom = RenderTemplates.Find<BloomComponent>(camera);
            bloom.Sigma = 4f;
            bloom.SigmaScale = 1f;
            bloom.Sampling = BloomSampling.FIT_WIDTH_KERNEL_DIMENSION;
            // The static switch is on only for this run and is turned off again, so other tests'
            // chains draw no bloom.
            BloomComponent.Enable = true;
            int first = RunChain(camera);
            BloomComponent.Enable = false;

            // Three levels of a 5-tap then a 15-tap blur, and the final blur of both; the 15 taps
            // are one centre and seven a side, and the tail loss is the vertical kernel's share of
            // a Gaussian of sigma 4 beyond them.
            int[] vertical = Draws(first, "Bloom#Blur15");
            // Four vertical 15-tap draws: one per level plus the final blur, which is the last of
            // them.
            Assert.Equal(4, vertical.Length);
            IntPtr blur = GraphicsDevice_GetDrawMaterial(vertical[3]);
            // SAMPLE_COUNT counts the centre and one side, read from the x component: 1 + 7 = 8
            // for the 15-tap blur and 1 + 2 = 3 for the 5-tap one.
            Assert.Equal(8f, Vector3Parameter(blur, "SAMPLE_COUNT")[0]);
            Assert.Equal(3f, Vector3Parameter(GraphicsDevice_GetDrawMaterial(Draws(first, "Bloom#Blur5")[3]), "SAMPLE_COUNT")[0]);
            Assert.Equal(0.0601f, bloom.TailLoss, 4);

            // The tone map adds the final blur's target.
            IntPtr toneMap = GraphicsDevice_GetDrawMaterial(Draws(first, "ToneMap#Linear").Single());
            Assert.Equal(GraphicsDevice_GetDrawTarget(vertical[3]), Material_GetValueTexture_private(toneMap, Material_GetParameterId_private(toneMap, "BloomTexture")));
            camera.Destroy();
        }

        [Fact]
        public void ExposureAdaptsFromTheMeteredLuminanceByItsHalfLives()
        {
            var camera = RenderTemplates.Create(fixture.World, @"{ ""Name"": ""ExposureCamera"", ""Components"": [
                { ""$entries"": [ ""CameraComponent|TypeName"" ], ""Enabled"": true },
                { ""$entries"": [ ""ToneMap|TypeName"" ], ""Enabled"": true },
                { ""$entries"": [ ""ExposureComponent|TypeName"" ], ""Enabled"": true } ] }");
            var exposure = RenderTemplates.Find<ExposureComponent>(camera);
            // Lightening halves the gap every 0.5 s and darkening every 2 s, so the two factors
            // below differ.
            exposure.LightenHalfLife = new Time(0.5f);
            exposure.DarkenHalfLife = new Time(2f);
            int first = RunChain(camera);
            // Two frames in a row; the first frame's Reset target must become the LastExposure of
            // the second frame's Mix.
            int second = RunChain(camera);

            // The first frame takes the metered exposure at once; the next one mixes it into the
            // last exposure, half the way each half-life.
            int reset = Draws(first, "Exposure#Reset").Single();
            int luminance = Draws(second, "Exposure#Luminance").Single();
            int mix = Draws(second, "Exposure#Mix").Single();
            IntPtr mixMaterial = GraphicsDevice_GetDrawMaterial(mix);
            // The Mix pass reads the Luminance pass's output as its source.
            Assert.Equal(GraphicsDevice_GetDrawTarget(luminance), GraphicsDevice_GetDrawSource(mix));
            Assert.Equal(GraphicsDevice_GetDrawTarget(reset), Material_GetValueTexture_private(mixMaterial, Material_GetParameterId_private(mixMaterial, "LastExposure")));
            float dt = fixture.World.DeltaTime.Seconds;
            // Factor = 1 − 0.5^(dt / halfLife). When dt equals the half-life the factor is 0.5.
            // With dt = 0.25 s it is about 0.293 for lightening and 0.083 for darkening.
            Assert.Equal(1f - (float)System.Math.Pow(0.5, dt / 0.5), Material_GetValueFloat_private(mixMaterial, Material_GetParameterId_private(mixMaterial, "LightenFactor")), 5);
            Assert.Equal(1f - (float)System.Math.Pow(0.5, dt / 2.0), Material_GetValueFloat_private(mixMaterial, Material_GetParameterId_private(mixMaterial, "DarkenFactor")), 5);

            // The tone map applies the new exposure.
            IntPtr toneMap = GraphicsDevice_GetDrawMaterial(Draws(second, "ToneMap#Linear").Single());
            Assert.Equal(GraphicsDevice_GetDrawTarget(mix), Material_GetValueTexture_private(toneMap, Material_GetParameterId_private(toneMap, "ExposureTexture")));
            camera.Destroy();
        }

        [Fact]
        public void ToneMapHandsItsColourCorrectionAsAColourMatrixWithTheAdjustersApplied()
        {
            var camera = RenderTemplates.Create(fixture.World, @"{ ""Name"": ""GradedCamera"", ""Components"": [
                { ""$entries"": [ ""CameraComponent|TypeName"" ], ""Enabled"": true },
                { ""$entries"": [ ""ToneMap|TypeName"" ], ""Enabled"": true, ""ColorCorrectEnabled"": true, ""ColorCorrectSaturation"": 0.5,
                  ""ColorCorrectBlackPoint"": { ""X"": 0.1, ""Y"": 0.1, ""Z"": 0.1 }, ""ColorCorrectWhitePoint"": { ""X"": 0.9, ""Y"": 0.9, ""Z"": 0.9 } },
                { ""$entries"": [ ""SaturationPostProcess|TypeName"" ], ""Enabled"": true, ""Saturation"": 0.25 } ],
              ""Children"": [ { ""Name"": ""Grade"", ""Components"": [
                { ""$entries"": [ ""ColorAdjustComponent|TypeName"" ], ""Enabled"": true, ""Amount"": 0.5, ""SaturationScale"": 0.0 } ] } ] }");
            int first = RunChain(camera);

            // Levels from 0.1 to 0.9, then saturation 0.5 halved by the adjuster at half its
            // amount: grey stays grey, red keeps a quarter of its distance from its luminance.
            IntPtr toneMap = GraphicsDevice_GetDrawMaterial(Draws(first, "ToneMap#Linear").Single());
            Matrix4 m = Material_GetValueMatrix4_private(toneMap, Material_GetParameterId_private(toneMap, "ColorCorrection"));
            // In the layout these assertions use, output red is r·M11 + g·M21 + b·M31 + M41; grey
            // 0.5 must come out as 0.5.
            Assert.Equal(0.5f, 0.5f * (m.M11 + m.M21 + m.M31) + m.M41, 5);
            // Pure red through levels 0.1 to 0.9 gives (1 − 0.1) / 0.8 = 1.125 and (0 − 0.1) / 0.8
            // = −0.125. The Rec. 709 weights then give a luminance of about 0.1408.
            float red = 1.125f, other = -0.125f, luminance = 0.2126f * red + (0.7152f + 0.0722f) * other;
            // Red out ≈ 0.1408 + 0.25 · 0.9843 ≈ 0.3868, and green out ≈ 0.1408 − 0.25 · 0.2658 ≈
            // 0.0743, each being a column sum plus its M4x offset.
            Assert.Equal(luminance + 0.25f * (red - luminance), m.M11 + m.M41, 5);
            Assert.Equal(luminance + 0.25f * (other - luminance), m.M12 + m.M42, 5);

            // The saturation effect comes after the tone map with its own value.
            IntPtr saturation = GraphicsDevice_GetDrawMaterial(Draws(first, "Saturation").Single());
            Assert.Equal(0.25f, Material_GetValueFloat_private(saturation, Material_GetParameterId_private(saturation, "Saturation")));
            camera.Destroy();
        }

        [Fact]
        public void ABlurAloneOnACameraWithoutDeferredRendererDrawsAndIsDestroyed()
        {
            var camera = RenderTemplates.Create(fixture.World, @"{ ""Name"": ""BlurCamera"", ""Components"": [
                { ""$entries"": [ ""CameraComponent|TypeName"" ], ""Enabled"": true },
                { ""$entries"": [ ""GaussianBlur|TypeName"" ], ""Enabled"": true, ""SigmaHorizontal"": 1.0, ""SigmaVertical"": 1.0 } ] }");
            int first = RunChain(camera);

            // Only the horizontal and vertical blur passes are recorded.
            Assert.Equal(first + 2, GraphicsDevice_GetDrawCount());
            camera.Destroy();
        }

        [Fact]
        public void AfterAPauseOnlyDeferredProcessesAreKeptAndTheOthersAreDisabled()
        {
            var camera = RenderTemplates.Create(fixture.World, @"{ ""Name"": ""PausedCamera"", ""Components"": [
                { ""$entries"": [ ""CameraComponent|TypeName"" ], ""Enabled"": true },
                { ""$entries"": [ ""GaussianBlur|TypeName"" ], ""Enabled"": true, ""SigmaHorizontal"": 1.0, ""SigmaVertical"": 1.0 } ] }");
            // Runs the chain as after a pause; no draw is recorded and the blur component is left
            // disabled.
            int first = RunChain(camera, true);

            Assert.Equal(first, GraphicsDevice_GetDrawCount());
            Assert.False(RenderTemplates.Find<GaussianBlur>(camera).Enabled);
            camera.Destroy();
        }

        // One frame of the camera's post processes, as the application runs them for the world's
        // main camera (after a pause when enabledWhenPaused); the index of its first draw in the
        // renderer's record.
        [Fact]
        public void AColorTablePassDrawsTheSourceThroughTheTableUnderIt()
        {
            var camera = RenderTemplates.Create(fixture.World, @"{ ""Name"": ""TableCamera"", ""Components"": [
                { ""$entries"": [ ""CameraComponent|TypeName"" ], ""Enabled"": true },
                { ""$entries"": [ ""ColorTablePostProcessComponent|TypeName"" ], ""Enabled"": true } ],
              ""Children"": [ { ""Name"": ""Warm"", ""Components"": [
                { ""$entries"": [ ""ColorTableComponent|TypeName"" ], ""Enabled"": true, ""TextureFileName"": ""Grades/Warm.png"" } ] } ] }");
            // A shared static switch, turned on only around this run.
            ColorTablePostProcessComponent.GlobalEnabled = true;
            int first = RunChain(camera);
            ColorTablePostProcessComponent.GlobalEnabled = false;

            IntPtr table = GraphicsDevice_GetDrawMaterial(Draws(first, "ColorTable").Single());
            // A non-zero texture shows the child's table file was loaded and bound to the pass.
            Assert.NotEqual(IntPtr.Zero, Material_GetValueTexture_private(table, Material_GetParameterId_private(table, "ColorTable")));
            camera.Destroy();
        }

        [Fact]
        public void AManagerWhoseTargetsWereScaledInAFrameNoLongerFollowsTheLayersOnceEnded()
        {
            var camera = RenderTemplates.Create(fixture.World, @"{ ""Name"": ""ScaledCamera"", ""Components"": [
                { ""$entries"": [ ""CameraComponent|TypeName"" ], ""Enabled"": true },
                { ""$entries"": [ ""GaussianBlur|TypeName"" ], ""Enabled"": true, ""SigmaHorizontal"": 1.0, ""SigmaVertical"": 1.0 } ] }");
            // The scale is static and shared, so this test sets it to 1 first and back to 1 at the
            // end.
            PostProcessManager.RenderTargetSizeScale = 1f;
            var manager = new PostProcessManager();
            manager.BeginPostProcess(fixture.World);
            // The targets are scaled down during the frame: its layer begins the post process again.
            PostProcessManager.RenderTargetSizeScale = 0.5f;
            World.OnBeginRenderLayer(0);
            World.OnEndRenderLayer(0);
            manager.EndPostProcess(fixture.World);
            // After Dispose this manager must not respond to the layer events of the next frame.
            manager.Dispose();
            PostProcessManager.RenderTargetSizeScale = 1f;

            // The next frame draws the blur's two passes through its own manager alone.
            int first = RunChain(camera);
            // Exactly two draws; a manager still following layers would add draws of its own.
            Assert.Equal(first + 2, GraphicsDevice_GetDrawCount());
            camera.Destroy();
        }

        /// <summary>
        /// Takes the draw count before creating the manager, so every draw recorded later belongs
        /// to this frame. Layer 0 is begun and ended between BeginPostProcess and EndPostProcess,
        /// and the previous main camera is put back afterwards.
        /// </summary>
        int RunChain(GameObject camera, bool enabledWhenPaused = false)
        {
            CameraComponent mainCamera = fixture.World.MainCamera;
            fixture.World.MainCamera = RenderTemplates.Find<CameraComponent>(camera);
            int first = GraphicsDevice_GetDrawCount();

            var manager = new PostProcessManager { EnabledWhenPaused = enabledWhenPaused };
            manager.BeginPostProcess(fixture.World);
            World.OnBeginRenderLayer(0);
            World.OnEndRenderLayer(0);
            manager.EndPostProcess(fixture.World);
            manager.Dispose();
            fixture.World.MainCamera = mainCamera;
            return first;
        }

        // The draws from the first one on through a material of the file.
        static int[] Draws(int first, string fileName)
        {
            // Scans each draw from first to the current end and keeps those whose material file
            // name equals fileName exactly. It returns their indices in draw order, or an empty
            // array when none match.
            return Enumerable.Range(first, GraphicsDevice_GetDrawCount() - first)
                .Where(i => Marshal.PtrToStringAnsi(Material_GetFileName_private(GraphicsDevice_GetDrawMaterial(i))) == fileName).ToArray();
        }

        /// <summary>
        /// Reads a Vector3 parameter by name as three floats.
        /// </summary>
        static float[] Vector3Parameter(IntPtr material, string name)
        {
            var value = new float[3];
            Material_GetValueVector3_private(material, Material_GetParameterId_private(material, name), value);
            return value;
        }
    }
}
