using System;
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
        [DllImport("__Internal")] static extern int Material_GetParameterId_private(IntPtr material, string name);
        [DllImport("__Internal")] static extern float Material_GetValueFloat_private(IntPtr material, int id);
        [DllImport("__Internal")] static extern void Material_GetValueFloatArray_private(IntPtr material, int id, float[] ret, int count);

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
            CameraComponent mainCamera = fixture.World.MainCamera;
            fixture.World.MainCamera = RenderTemplates.Find<CameraComponent>(camera);
            int first = GraphicsDevice_GetDrawCount();

            var manager = new PostProcessManager();
            manager.BeginPostProcess(fixture.World);
            World.OnBeginRenderLayer(0);
            World.OnEndRenderLayer(0);
            manager.EndPostProcess(fixture.World);
            manager.Dispose();

            // The blur draws its horizontal then its vertical pass; the depth of field comes last.
            Assert.Equal(first + 3, GraphicsDevice_GetDrawCount());
            IntPtr horizontal = GraphicsDevice_GetDrawMaterial(first);
            Assert.EndsWith("GaussianBlur_Horizontal.bdae#GaussianBlur", Marshal.PtrToStringAnsi(Material_GetFileName_private(horizontal)));
            Assert.EndsWith("GaussianBlur_Vertical.bdae#GaussianBlur", Marshal.PtrToStringAnsi(Material_GetFileName_private(GraphicsDevice_GetDrawMaterial(first + 1))));
            IntPtr depthOfField = GraphicsDevice_GetDrawMaterial(first + 2);
            Assert.Equal("IronSightDOF", Marshal.PtrToStringAnsi(Material_GetFileName_private(depthOfField)));
            Assert.Equal(0.5f, Material_GetValueFloat_private(depthOfField, Material_GetParameterId_private(depthOfField, "Intensity")));

            // Gaussian weights exp(-x²/2σ²) around the centre tap, the 15 taps given twice.
            var weights = new float[30];
            Material_GetValueFloatArray_private(horizontal, Material_GetParameterId_private(horizontal, "gBlurFilterH"), weights, weights.Length);
            Assert.Equal(1f, weights[7]);
            Assert.Equal((float)System.Math.Exp(-0.5), weights[8], 5);
            Assert.Equal(weights[6], weights[21]);
            fixture.World.MainCamera = mainCamera;
            camera.Destroy();
        }
    }
}
