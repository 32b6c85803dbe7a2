/*
 * Checks a terrain component built from a raw file of 16-bit heights, including how its scale and
 * a later height change move its bounding box. It also reads a COLLADA scene as a template and
 * checks that it becomes objects named after its nodes. Template rules from a settings component
 * add components to the nodes whose names match. Each test writes its input to the temp folder and
 * deletes it at the end.
 */
using System;
using System.IO;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class TerrainTests
    {
        readonly EngineFixture fixture;

        public TerrainTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void TerrainMeshIsBuiltFromTheHeightsOfItsRawFile()
        {
            // A 3 by 3 map of 16-bit heights, all 0 but the middle one (half way up).
            string file = Path.Combine(Path.GetTempPath(), "terrain-" + Guid.NewGuid() + ".raw");
            var heights = new byte[2 * 9];
            // Index 4 of the nine samples is the middle one, (1, 1), at byte 8; 32768 of the
            // 16-bit range reads as about 0.5.
            BitConverter.GetBytes((ushort)32768).CopyTo(heights, 2 * 4);
            File.WriteAllBytes(file, heights);
            var gameObject = RenderTemplates.Create(fixture.World, @"{ ""Name"": ""Ground"", ""Components"": [
                { ""$entries"": [ ""TerrainComponent|TypeName"" ], ""HeightMapFile"": """ + file.Replace("\\", "\\\\") + @""" } ] }");
            var terrain = RenderTemplates.Find<TerrainComponent>(gameObject);
            terrain.Scale = new Vector3(2f, 10f, 2f);

            Assert.Equal(3, terrain.Heights.Size);
            Assert.Equal(0.5f, terrain.Heights.GetHeight(1, 1), 3);
            Assert.Equal(9, terrain.VertexCount);
            // Two cells at scale 2 span 4 in x and z, and height 0.5 times the y scale of 10 gives
            // 5.
            Assert.Equal(new Vector3(4f, 5f, 4f), Round(terrain.LocalBoundingBox.Max));

            terrain.SetHeight(2, 0, 1f);
            // Setting one sample to 1 raises the top of the box to 1 × 10.
            Assert.Equal(10f, terrain.LocalBoundingBox.Max.Y, 3);
            gameObject.Destroy();
            File.Delete(file);
        }

        [Fact]
        public void ColladaSceneIsReadAsObjectsOfItsNodesWithTheTemplatesOfItsRules()
        {
            string dir = Path.Combine(Path.GetTempPath(), "collada-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            string scene = Path.Combine(dir, "forest.dae");
            File.WriteAllText(scene, @"<?xml version=""1.0""?>
<COLLADA><library_visual_scenes><visual_scene id=""Scene"" name=""Scene"">
  <node id=""Rock"" name=""Rock""><instance_geometry url=""#rock""/></node>
  <node id=""Group"" name=""Group"">
    <node id=""Tree01"" name=""Tree01""><instance_geometry url=""#tree""/></node>
  </node>
</visual_scene></library_visual_scenes></COLLADA>");
            string tree = Path.Combine(dir, "tree.template");
            File.WriteAllText(tree, @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Components"": [ { ""$entries"": [ ""MeshComponent|TypeName"" ] } ] } }");
            // The pattern Tree* matches Tree01 but not Rock or Group.
            var settings = new ColladaSettingsComponent
            {
                TemplateRules = new System.Collections.Generic.List<ColladaTemplateRule> { new ColladaTemplateRule { NamePattern = "Tree*", TemplateFileName = tree } }
            };
            // The settings component is added before the scene is read and removed at the end, so
            // the rule applies only while this test runs.
            fixture.App.Settings.AddComponent(settings);

            GameObject forest;
            using (var stream = File.OpenRead(scene))
                forest = fixture.World.Instantiate(World.ReadTemplate(stream, scene), fixture.World.LevelComponents);

            // The root object takes the scene file's name without its extension.
            Assert.Equal("forest", forest.Name);
            Assert.NotNull(forest.Find("Group/Tree01").FindComponent(c => c is MeshComponent));
            // Rock matches no rule, so its geometry instance alone gives it no components.
            Assert.Equal(0, forest.Find("Rock").ComponentsCount);
            forest.Destroy();
            fixture.App.Settings.RemoveComponent(settings);
            Directory.Delete(dir, true);
        }

        static Vector3 Round(Vector3 v)
        {
            return new Vector3((float)System.Math.Round(v.X, 3), (float)System.Math.Round(v.Y, 3), (float)System.Math.Round(v.Z, 3));
        }
    }
}
