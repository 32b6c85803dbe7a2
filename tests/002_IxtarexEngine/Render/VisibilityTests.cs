using System.Collections.Generic;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class VisibilityTests
    {
        readonly EngineFixture fixture;

        public VisibilityTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void LodOfTheCameraDistanceIsShownAndLeftOnlyPastItsHysteresis()
        {
            var camera = RenderTemplates.Create(fixture.World, @"{ ""Name"": ""LodCamera"", ""Components"": [
                { ""$entries"": [ ""CameraComponent|TypeName"" ] } ] }");
            CameraComponent previous = fixture.World.MainCamera;
            fixture.World.MainCamera = RenderTemplates.Find<CameraComponent>(camera);
            var tree = RenderTemplates.Create(fixture.World, @"{ ""Name"": ""Tree"",
                ""Components"": [
                    { ""$entries"": [ ""LODComponent|TypeName"" ] },
                    { ""$entries"": [ ""LODPresetComponent|TypeName"" ], ""PresetSettings"": [ { ""MaxDistance"": 10.0, ""Hysteresis"": 2.0 } ] } ],
                ""Children"": [ { ""Name"": ""Near"" }, { ""Name"": ""Far"" } ] }");
            var lod = RenderTemplates.Find<LODComponent>(tree);
            GameObject near = tree.Find("Near"), far = tree.Find("Far");

            var levels = new List<int>();
            foreach (float distance in new[] { 5f, 11f, 13f, 11f, 9f })
            {
                tree.LocalPosition = new Vector3(0f, 0f, distance);
                fixture.RunFrames(1);
                levels.Add(lod.CurrentLod);
                Assert.Equal(lod.CurrentLod == 0, near.Enabled);
                Assert.Equal(lod.CurrentLod == 1, far.Enabled);
            }

            Assert.Equal(new[] { 0, 0, 1, 1, 0 }, levels);
            fixture.World.MainCamera = previous;
            tree.Destroy();
            camera.Destroy();
        }
    }
}
