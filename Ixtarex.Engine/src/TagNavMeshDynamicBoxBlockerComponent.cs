/*
 * Keeps one box obstacle registered in the global navigation mesh while the component is started
 * and active, and registers it again after each bake. obstacleRef holds the registration, with -1
 * meaning none. In the editor, the obstacle is removed and added again on every update so box
 * edits take effect.
 */
using System;
using Bitmask = System.String;

namespace Ixtarex.Engine
{
    [Component(ComponentPath = "AI/Navigation/Tag Navigation Dynamic Cylinder Blocker")]
    public class TagNavMeshDynamicBoxBlockerComponent : TagComponent
    {
        public AxisBox3 Box
        {
            set
            {
                _box = value;
            }
        }

        private AxisBox3 _box;

        private NavMeshComponent navMeshComponent;

        private int obstacleRef = -1;

        protected override void OnCreate()
        {
            // Captured once; if no global mesh exists then, the component never adds an obstacle.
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
            // OnDestroy also drops the bake handler, which AddObstacle then attaches again.
            OnDestroy();
            AddObstacle();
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
        }

        private void AddObstacle(bool checkStarted = true)
        {
            // Before start, activation adds nothing; OnPostStart calls OnActivate for alive
            // entities to cover that.
            if (checkStarted && !Started)
                return;

            if (navMeshComponent != null)
            {
                var offs = new Geometry.OrientedBox();
                offs.rotation = _box.rotation;
                offs.box = _box.box + AbsolutePosition;

                obstacleRef = navMeshComponent.AddObstacle(offs);

                // Detaching first keeps the handler attached once, however often AddObstacle runs.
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
            RemoveObstacle();
            // Passing false skips the Started check, so the obstacle is restored after any bake.
            AddObstacle(false);
        }
    }
}
