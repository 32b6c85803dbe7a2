/*
 * Checks path finding on a grid and on a baked nav mesh. A grid agent must walk round a wall and
 * not set off for a goal the wall cuts off. A nav query on the mesh written by NavMeshFiles must
 * go round a cylinder blocker and find no path to a point off the mesh. The mesh must also give
 * back its polygons, with their triangle vertices in the order they were written.
 */
using System;
using System.IO;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class NavigationTests
    {
        readonly EngineFixture fixture;

        public NavigationTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void AnAgentWalksRoundAWallToItsGoalAndDoesNotSetOffForAGoalItCannotReach()
        {
            // 10 × 10 tiles of one unit; a wall along x = 5 leaves only the top row (z 9) to pass.
            var grid = new PathfindingGrid(Vector3.Zero, new Vector3(10f, 0f, 10f), 1f);
            // Tiles (5, 0) to (5, 8) get zone -1, the wall; (5, 9) stays open.
            for (int j = 0; j < 9; j++)
                grid.SetTileZone(5, j, -1);
            // The agent starts at the center of tile (2, 0).
            var agent = new PathfindingAgent(new Pathfinding(grid), new Vector3(2.5f, 0f, 0.5f), Quaternion.Identity) { Speed = 2f };

            // Straight across is 6 units (3 s at 2 units/s); round the wall's end it is over 20.
            agent.Target = new Vector3(8.5f, 0f, 0.5f);
            int steps = 0;
            do
            {
                // The agent is stepped 0.1 s at a time until it stops, capped at 1000 steps.
                agent.Update(0.1f);
                steps++;
            }
            while (agent.IsMoving && steps < 1000);
            // Going up from z 0.5 to 9.5, across 6 units and back down is roughly 9 + 6 + 9 = 24
            // units, about 12 s at 2 units/s; the 10..15 s range rules out the direct 3 s walk.
            Assert.InRange(steps * 0.1f, 10f, 15f);

            // With the last gap closed, a goal on the other side is not walked to.
            grid.SetTileZone(5, 9, -1);
            // The agent now stands at (8.5, 0.5), right of the wall, and this goal is on the left.
            agent.Target = new Vector3(2.5f, 0f, 5.5f);
            agent.Update(0.1f);
            // One update is enough to show the agent has not set off.
            Assert.False(agent.IsMoving);
        }

        [Fact]
        public unsafe void AQueryOnTheBakedNavMeshGoesAroundAStandingBlockerAndFindsNoPathOffTheMesh()
        {
            // The object's name and its BakedData FileName both match the file written here.
            string baked = NavMeshFiles.WriteFlatSquare("NavFloor");
            var navMesh = new NavMeshComponent { UseBaseFileName = true };
            var query = new NavQueryComponent();
            var floor = new GameObject("NavFloor", new BakedData { FileName = "NavFloor.navmesh" }, navMesh) { Parent = fixture.World.LevelComponents };
            var walker = new GameObject("Walker", query) { Parent = fixture.World.LevelComponents };
            // A pillar of radius 1.5 stands in the straight way from (1, 5) to (9, 5).
            var pillar = new GameObject("Pillar", new TagNavMeshDynamicCylinderBlockerComponent { Radius = 1.5f, Height = 2f })
            {
                WorldPosition = new Vector3(5f, 0f, 5f),
                Parent = fixture.World.LevelComponents,
            };
            fixture.RunFrames(2);
            File.Delete(baked);
            // The query is pointed at the mesh's native object only after the frames that load the
            // mesh have run.
            query.SetNavMesh(((INativeReference)navMesh).Self);

            Vector3 start = new Vector3(1.2f, 0f, 5.2f), goal = new Vector3(8.8f, 0f, 5.2f), extents = new Vector3(0.5f, 1f, 0.5f);
            // The calls take pointers to the vectors; these are locals, so & gives their addresses
            // without pinning, and IntPtr.Zero is passed as the fourth argument.
            Assert.True(query.ComputePath((IntPtr)(&start), (IntPtr)(&goal), (IntPtr)(&extents), IntPtr.Zero));
            // The point count sizes the array before the points are copied into it through a
            // pinned pointer.
            var points = new Vector3[query.GetPathPointCount()];
            fixed (Vector3* p = points)
                query.GetPathPoints((IntPtr)p);
            Assert.Equal(start, points[0]);
            Assert.Equal(goal, points[points.Length - 1]);
            // Every point must lie more than 1 from the pillar's center in the x-z plane, a bound
            // a little inside the pillar's 1.5 radius.
            Assert.All(points, p => Assert.True(new Vector3(p.X - 5f, 0f, p.Z - 5f).Length > 1f, p + " is under the pillar"));

            Vector3 offTheMesh = new Vector3(20f, 0f, 5f);
            // (20, 0, 5) is outside the 10 × 10 square, so no path is found and the point count is
            // 0.
            Assert.False(query.ComputePath((IntPtr)(&start), (IntPtr)(&offTheMesh), (IntPtr)(&extents), IntPtr.Zero));
            Assert.Equal(0, query.GetPathPointCount());

            pillar.Destroy();
            walker.Destroy();
            floor.Destroy();
        }

        [Fact]
        public void TheBakedNavMeshGivesBackItsPolygonsAndTheirTriangles()
        {
            string baked = NavMeshFiles.WriteFlatSquare("NavFloor");
            var navMesh = new NavMeshComponent { UseBaseFileName = true };
            var floor = new GameObject("NavFloor", new BakedData { FileName = "NavFloor.navmesh" }, navMesh) { Parent = fixture.World.LevelComponents };
            fixture.RunFrames(2);

            navMesh.GetNavMeshTileIdxPolyIdxTriangles(out int[] tiles, out int[] polys, out Vector3[] vertices);
            // The file is deleted only after the triangles are read.
            File.Delete(baked);

            // 100 unit squares of two triangles each give 200 polygons, numbered 0 to 199 in write
            // order.
            Assert.Equal(200, polys.Length);
            Assert.Equal(199, polys[199]);
            // The first triangle is (0, 0, 0), (1, 0, 1), (1, 0, 0), so vertex 1 is (1, 0, 1); the
            // 600th vertex, index 599, is the last square's far corner (10, 0, 10).
            Assert.Equal(new Vector3(1f, 0f, 1f), vertices[1]);
            Assert.Equal(new Vector3(10f, 0f, 10f), vertices[599]);
            floor.Destroy();
        }
    }
}
