/*
 * Checks contact reporting between rigid bodies filtered by a collision matrix. Two unit spheres
 * overlap the player's, one on the Wall layer and one on Default, and only the wall's contact may
 * reach the player's contact event. Once the wall is moved away, its contacts stop.
 */
using System.Collections.Generic;
using Ixtarex.Engine.Physics;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class PhysicsTests
    {
        readonly EngineFixture fixture;

        public PhysicsTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void TouchingBodiesReportTheirContactOnlyOnLayersTheMatrixLetsCollide()
        {
            var matrix = new CollisionMatrix();
            // Layer indices follow the order of GameLayers (0 Default, 1 Player, 2 Wall), so only
            // Player and Wall are allowed to collide.
            matrix[(CollisionLayer)1, (CollisionLayer)2] = true;
            var physics = new GameObject("Physics", new PhysicsComponent { GameLayers = new List<string> { "Default", "Player", "Wall" }, CollisionMatrix = matrix })
            {
                Parent = fixture.World.LevelComponents
            };
            // The physics object gets a frame before any body is added.
            fixture.RunFrames(1);

            var player = new RigidBodyComponent { CollisionLayerName = "Player" };
            var wall = new RigidBodyComponent { CollisionLayerName = "Wall" };
            var crate = new RigidBodyComponent { CollisionLayerName = "Default" };
            var objects = new[]
            {
                new GameObject("Player", player, new SphereColliderComponent(Vector3.Zero, 1f)) { Parent = fixture.World.LevelComponents },
                new GameObject("Wall", wall, new SphereColliderComponent(new Vector3(1.5f, 0f, 0f), 1f)) { Parent = fixture.World.LevelComponents },
                new GameObject("Crate", crate, new SphereColliderComponent(new Vector3(-1.5f, 0f, 0f), 1f)) { Parent = fixture.World.LevelComponents },
            };
            var touched = new List<PhysicsObjectComponent>();
            player.PhysicsContactEvent += (sender, e) => touched.Add(e.PhysicsObject);
            // Ten frames give the contacts time to be reported.
            fixture.RunFrames(10);

            Assert.Contains(wall, touched);
            Assert.DoesNotContain(crate, touched);

            // Contacts follow where the bodies stand: the wall moved away touches no more.
            objects[1].LocalPosition = new Vector3(10f, 0f, 0f);
            // One frame lets the move take effect before the list is cleared, so contacts reported
            // in that frame are dropped.
            fixture.RunFrames(1);
            touched.Clear();
            fixture.RunFrames(5);
            Assert.DoesNotContain(wall, touched);
            foreach (var gameObject in objects)
                gameObject.Destroy();
            physics.Destroy();
        }
    }
}
