/*
 * Each test builds objects in the shared fixture's world from JSON templates or direct
 * construction, moves or configures them, runs frames and then checks LOD levels, mesh components
 * or the vertices a blob shadow manager generates. The fixture and its world outlive a single
 * test. So every test that swaps the world's main camera keeps the previous one and puts it back
 * at the end. Every test also destroys the objects it made.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class VisibilityTests
    {
        /// <summary>
        /// Native accessor read through the manager's native handle. The caller reads x, y, z
        /// triples from the array, so it sizes the array at three floats per vertex.
        /// </summary>
        [DllImport("__Internal")] static extern int MeshComponent_GetVertexPositions_private(IntPtr self, float[] data);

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
            // The main camera is kept here and restored after the loop, so later tests on the same
            // world do not render through this one.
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
            // The steps trace the hysteresis of MaxDistance 10 and Hysteresis 2. At 5 the level is
            // 0. At 11 on the way out it stays 0, being within 2 past 10. At 13 it passes 12 and
            // switches to 1. At 11 on the way back it stays 1. At 9 it returns to 0.
            foreach (float distance in new[] { 5f, 11f, 13f, 11f, 9f })
            {
                tree.LocalPosition = new Vector3(0f, 0f, distance);
                // One frame lets the LOD component re-evaluate the new position before CurrentLod
                // is read.
                fixture.RunFrames(1);
                levels.Add(lod.CurrentLod);
                // Checked every step: the child "Near" is enabled only at level 0 and "Far" only
                // at level 1.
                Assert.Equal(lod.CurrentLod == 0, near.Enabled);
                Assert.Equal(lod.CurrentLod == 1, far.Enabled);
            }

            Assert.Equal(new[] { 0, 0, 1, 1, 0 }, levels);
            fixture.World.MainCamera = previous;
            tree.Destroy();
            camera.Destroy();
        }

        [Fact]
        public void TheNearestLodKeepsItsMeshWhenThePresetSkipsNone()
        {
            var tree = RenderTemplates.Create(fixture.World, @"{ ""Name"": ""Rock"",
                ""Components"": [ { ""$entries"": [ ""LODComponent|TypeName"" ] } ],
                ""Children"": [ { ""Name"": ""0"", ""Components"": [ { ""$entries"": [ ""MeshComponent|TypeName"" ] } ] },
                    { ""Name"": ""1"", ""Components"": [ { ""$entries"": [ ""MeshComponent|TypeName"" ] } ] } ] }");
            // One frame lets the LOD component run. Rock has no preset component, and the test
            // expects both children to keep their meshes.
            fixture.RunFrames(1);

            Assert.NotNull(tree.Find("0").GetComponent<MeshComponent>());
            Assert.NotNull(tree.Find("1").GetComponent<MeshComponent>());
            tree.Destroy();
        }

        [Fact]
        public void BlobShadowUnderTheCameraIsLaidOnTheNavMeshAsAnOctagonAroundItsCentre()
        {
            // The returned path is the written nav mesh file. It is deleted only after the frames
            // have run.
            string baked = NavMeshFiles.WriteFlatSquare("BlobFloor");
            var floor = new GameObject("BlobFloor", new BakedData { FileName = "BlobFloor.navmesh" }, new NavMeshComponent { UseBaseFileName = true }) { Parent = fixture.World.LevelComponents };
            var camera = RenderTemplates.Create(fixture.World, @"{ ""Name"": ""BlobCamera"", ""Components"": [
                { ""$entries"": [ ""CameraComponent|TypeName"" ], ""Near"": 0.5, ""Far"": 250.0, ""AspectRatio"": 1.5 } ] }");
            // The camera stands at (5, 10, 0) and the shadowed object at (5, 1, 5), about 10.3
            // apart, which is well inside the manager's MaxDistance of 50.
            camera.WorldPosition = new Vector3(5f, 10f, 0f);
            CameraComponent previous = fixture.World.MainCamera;
            fixture.World.MainCamera = RenderTemplates.Find<CameraComponent>(camera);
            var manager = new BlobShadowManagerComponent { MaxDistance = 50f };
            var managerObject = new GameObject("BlobShadows", manager) { Parent = fixture.World.LevelComponents };
            var shadowed = new GameObject("Shadowed", new BlobShadowComponent { Radius = 1f, Focus = 0.5f, Opacity = 1f })
            {
                WorldPosition = new Vector3(5f, 1f, 5f),
                Parent = fixture.World.LevelComponents,
            };
            fixture.RunFrames(2);
            File.Delete(baked);

            // Nine vertices make the octagon: eight rim points plus the centre, which comes last
            // at indices 24–26 of the 27 floats.
            Assert.Equal(9, manager.VertexCount);
            var positions = new float[27];
            MeshComponent_GetVertexPositions_private(((INativeReference)manager).Self, positions);
            // The centre on the ground below the object (0.01 aside), the rim 0.5 and 1 away from it.
            Assert.Equal(new[] { 4.99f, 0f, 5f }, new[] { positions[24], positions[25], positions[26] });
            // Vertex 0 is the first rim point, at height 0 like the centre, so it lies on the flat
            // floor.
            Assert.Equal(new[] { 4.49f, 0f, 4f }, new[] { positions[0], positions[1], positions[2] });

            // Cleanup restores the main camera before destroying the objects, because the world is
            // reused by other tests.
            fixture.World.MainCamera = previous;
            shadowed.Destroy();
            managerObject.Destroy();
            camera.Destroy();
            floor.Destroy();
        }
    }
}
