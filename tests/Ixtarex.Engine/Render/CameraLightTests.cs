/*
 * Checks that camera and light components built from a template get native objects that hold their
 * template values. It also checks that a property set later reaches the native side. Destroying
 * the object, or removing just the component, must leave the native pointer zero.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class CameraLightTests
    {
        // What the renderer stand-in holds for a camera and a light.
        [DllImport("__Internal")] static extern float CameraComponent_GetNear_private(IntPtr self);
        [DllImport("__Internal")] static extern float CameraComponent_GetFar_private(IntPtr self);
        [DllImport("__Internal")] static extern float LightComponent_GetLightIntensity(IntPtr self);

        readonly EngineFixture fixture;

        public CameraLightTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void CameraAndLightAreMadeChangedAndReleasedWithTheirObject()
        {
            var rig = RenderTemplates.Create(fixture.World, @"{ ""Name"": ""Rig"", ""Components"": [
                { ""$entries"": [ ""CameraComponent|TypeName"" ], ""Enabled"": true, ""Near"": 0.5, ""Far"": 250.0 },
                { ""$entries"": [ ""PointLightComponent|TypeName"" ], ""Enabled"": true, ""LightIntensity"": 3.0 } ] }");
            // Self is read through INativeReference; it is the pointer the native getters above
            // take.
            INativeReference camera = RenderTemplates.Find<CameraComponent>(rig);
            INativeReference light = RenderTemplates.Find<PointLightComponent>(rig);

            Assert.NotEqual(IntPtr.Zero, camera.Self);
            // Near 0.5 and intensity 3 come straight from the template; Far is checked only after
            // it is changed to 400.
            Assert.Equal(0.5f, CameraComponent_GetNear_private(camera.Self));
            Assert.Equal(3f, LightComponent_GetLightIntensity(light.Self));

            ((CameraComponent)camera).Far = 400f;
            Assert.Equal(400f, CameraComponent_GetFar_private(camera.Self));

            rig.Destroy();
            // The managed components outlive their object; only their native pointers are cleared.
            Assert.Equal(IntPtr.Zero, camera.Self);
            Assert.Equal(IntPtr.Zero, light.Self);
        }

        [Fact]
        public void ACameraTakenOffItsObjectReleasesItsNativeObject()
        {
            var rig = RenderTemplates.Create(fixture.World, @"{ ""Name"": ""Rig"", ""Components"": [
                { ""$entries"": [ ""CameraComponent|TypeName"" ], ""Enabled"": true } ] }");
            var camera = RenderTemplates.Find<CameraComponent>(rig);
            Assert.NotEqual(IntPtr.Zero, ((INativeReference)camera).Self);

            rig.RemoveComponent(camera);

            // Removing the component alone releases its native object; the object itself is
            // destroyed afterwards.
            Assert.Equal(IntPtr.Zero, ((INativeReference)camera).Self);
            rig.Destroy();
        }
    }
}
