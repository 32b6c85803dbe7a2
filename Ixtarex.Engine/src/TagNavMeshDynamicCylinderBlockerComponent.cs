/*
 * Keeps a vertical cylinder obstacle at the component's absolute position in the global navigation
 * mesh while started and active, and adds it again after each bake. Deactivation and destruction
 * both remove it and detach the bake handler. Editor updates rebuild it only when radius and
 * height are both non-zero.
 */
using System;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Component("AI/Navigation/Tag Navigation Dynamic Cylinder Blocker")]
    public class TagNavMeshDynamicCylinderBlockerComponent : TagComponent
    {
        [Radius]
        public float Radius
        {
            set
            {
                _radius = value;
            }
        }

        public float Height
        {
            set
            {
                _height = value;
            }
        }

        private float _radius;
        private float _height;

        private NavMeshComponent navMeshComponent;

        private int obstacleRef = -1;

        protected override void OnCreate()
        {
            // Captured once at creation; with no global mesh, no obstacle is ever added.
            navMeshComponent = NavMeshComponent.GlobalNavMesh;
        }

        public override void OnPostStart()
        {
            if (Entity.Alive)
            {
                OnActivate();
            }
        }

        public override void OnEditorUpdate()
        {
            // Exact comparison with zero: a zero radius or height leaves any existing obstacle as
            // it was, while negative values still rebuild.
            if ((_height != 0) &&
                (_radius != 0))
            {
                OnDestroy();
                AddObstacle();
            }
        }

        protected override void OnDestroy()
        {
            RemoveObstacle();
            if (navMeshComponent != null)
            {
                navMeshComponent.OnBakedNavMesh -= OnBakedNavMesh;
            }
        }

        public override void OnActivate()
        {
            AddObstacle();
        }

        public override void OnDeactivate()
        {
            RemoveObstacle();
            if (navMeshComponent != null)
            {
                navMeshComponent.OnBakedNavMesh -= OnBakedNavMesh;
            }
        }

        private void AddObstacle(bool checkStarted = true)
        {
            // Before start nothing is added; the OnActivate call in OnPostStart adds it for alive
            // entities.
            if (checkStarted && !Started)
                return;

            if (navMeshComponent != null)
            {
                // The Vector2 holds X and Z. For example, position (3, 1, -2) gives (3, -2), and Y
                // 1 is passed to the cylinder separately.
                var PosXZ = new Vector2(AbsolutePosition.X, AbsolutePosition.Z);

                obstacleRef = navMeshComponent.AddObstacle(new Geometry.Cylinder(PosXZ, _radius, AbsolutePosition.Y, _height));

                // Detaching and then attaching leaves one handler after repeated calls.
                navMeshComponent.OnBakedNavMesh -= OnBakedNavMesh;
                navMeshComponent.OnBakedNavMesh += OnBakedNavMesh;
            }
        }

        private void RemoveObstacle()
        {
            if (obstacleRef != -1 &&
                navMeshComponent != null)
            {
                navMeshComponent.RemoveObstacle(obstacleRef);
                obstacleRef = -1;
            }
        }

        private void OnBakedNavMesh(object sender, EventArgs e)
        {
            // The old registration is released before a new one is made, and false bypasses the
            // Started check.
            RemoveObstacle();
            AddObstacle(false);
        }
    }
}
