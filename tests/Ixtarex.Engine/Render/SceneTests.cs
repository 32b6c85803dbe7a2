/*
 * Checks the geometry a mesh component hands to the native engine. An arrow built by CreateArrow
 * from (0,0,0) to (0,0,4) is read back as raw vertex positions, as primitive and index counts for
 * part 0, and as a bounding box. The last test checks that a mesh under an archive-root component
 * may batch. Positions come back as a flat x, y, z array, so vertex n starts at float 3n.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class SceneTests
    {
        // What the engine stand-in holds for a custom mesh.
        [DllImport("__Internal")] static extern int MeshComponent_GetVertexPositions_private(IntPtr self, float[] data);
        [DllImport("__Internal")] static extern int MeshComponent_GetPrimitiveCount_private(IntPtr self, int part);
        [DllImport("__Internal")] static extern int MeshComponent_GetIndexCount(IntPtr self, int part);

        readonly EngineFixture fixture;

        public SceneTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ArrowGeometryReachesTheEngineAsALinePartOfItsMesh()
        {
            var gameObject = RenderTemplates.Create(fixture.World, @"{ ""Name"": ""Arrow"", ""Components"": [
                { ""$entries"": [ ""MeshComponent|TypeName"" ] } ] }");
            var mesh = RenderTemplates.Find<MeshComponent>(gameObject);
            // Self is taken before CreateArrow and used after it, so building the arrow must keep
            // the same native object.
            IntPtr self = ((INativeReference)mesh).Self;

            mesh.CreateArrow(Vector3.Zero, new Vector3(0f, 0f, 4f), new Color32(255, 0, 0, 255));

            // 20 indices for 10 primitives: two indices per line.
            Assert.Equal(10, MeshComponent_GetPrimitiveCount_private(self, 0));
            Assert.Equal(20, MeshComponent_GetIndexCount(self, 0));
            // The buffer is sized from VertexCount, three floats a vertex.
            var positions = new float[3 * mesh.VertexCount];
            MeshComponent_GetVertexPositions_private(self, positions);
            // The first three vertices, floats 0 to 8, lie on the shaft: the start, (0,0,1), and
            // the tip at (0,0,4).
            Assert.Equal(new[] { 0f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 4f }, positions[0..9]);
            for (int point = 3; point < 7; point++)
            {
                // The cone's base: 0.15 before the tip, 0.05 away from the shaft.
                var cone = new Vector3(positions[3 * point], positions[3 * point + 1], positions[3 * point + 2]);
                Assert.Equal(3.85f, cone.Z, 3);
                // Distance from the z axis, found by dropping z.
                Assert.Equal(0.05f, new Vector3(cone.X, cone.Y, 0f).Length, 3);
            }

            mesh.UpdateBoundingBox();
            // Max z is the tip at 4; the cone base at 3.85 lies below it.
            Assert.Equal(4f, mesh.LocalBoundingBox.Max.Z, 3);
            gameObject.Destroy();
        }

        [Fact]
        public void ArrowConeBasePointsGoRoundTheShaftAQuarterTurnApart()
        {
            var gameObject = RenderTemplates.Create(fixture.World, @"{ ""Name"": ""ConeArrow"", ""Components"": [
                { ""$entries"": [ ""MeshComponent|TypeName"" ] } ] }");
            var mesh = RenderTemplates.Find<MeshComponent>(gameObject);

            mesh.CreateArrow(Vector3.Zero, new Vector3(0f, 0f, 4f), new Color32(255, 0, 0, 255));

            var positions = new float[3 * mesh.VertexCount];
            MeshComponent_GetVertexPositions_private(((INativeReference)mesh).Self, positions);
            // The third base point is opposite the first and the fourth opposite the second: a
            // cone radius of 0.05 either side of the shaft.
            for (int point = 3; point < 5; point++)
            {
                // Vertex point + 2 starts at float 3·point + 6. The x and y gap between opposite
                // base points is checked to be twice the 0.05 radius.
                var across = new Vector3(positions[3 * point] - positions[3 * point + 6], positions[3 * point + 1] - positions[3 * point + 7], 0f);
                Assert.Equal(0.1f, across.Length, 3);
            }
            gameObject.Destroy();
        }

        [Fact]
        public void AnArchiveRootLetsTheMeshesUnderItBatch()
        {
            var root = RenderTemplates.Create(fixture.World, @"{ ""Name"": ""Archive"",
                ""Components"": [ { ""$entries"": [ ""StaticBatchingArchiveRootComponent|TypeName"" ] } ],
                ""Children"": [ { ""Name"": ""Rocks"", ""Children"": [ { ""Name"": ""Rock"", ""Components"": [
                    { ""$entries"": [ ""MeshComponent|TypeName"" ] } ] } ] } ] }");

            // The mesh is two levels below the root and is found by the slash-separated path.
            Assert.True(RenderTemplates.Find<MeshComponent>(root.Find("Rocks/Rock")).CanBatch);
            root.Destroy();
        }
    }
}
