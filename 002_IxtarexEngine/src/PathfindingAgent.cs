namespace Ixtarex.Engine
{
    using System;
    using System.Runtime.CompilerServices;

    public class PathfindingAgent
    {
        /// <summary>
        /// Starts as Unreachable, the enum's zero value, until something assigns it.
        /// </summary>
        private Pathfinding.Reachability _reachability;
        private Pathfinding _pathfinding;
        private Pathfinding.Path _path;
        private float _currentTimeSinceEvaluation;
        private Func<int, int> _costFunc;
        private float _nextGroundIslandsUpdate;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPosition(Vector3 pos)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PathfindingAgent(Pathfinding pathfinder, Vector3 position, Quaternion rotation)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(float dt)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetTarget()
        {
        }

        private bool IsObjectiveReachable { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Speed, CostFunc, ObjectiveDistance and Target only have setters; values given here
        /// cannot be read back through these properties.
        /// </summary>
        public float Speed { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        public Func<int, int> CostFunc { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        private float ObjectiveDistance { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        public bool IsMoving { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public Vector3 Target { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
    }
}
