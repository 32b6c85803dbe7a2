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

        private Vector3 _position;
        private Vector3 _target;
        private bool _hasTarget;
        private int _nextNode;
        private float _speed;
        private float _objectiveDistance;

        /// <summary>
        /// How long a path is followed before it is searched again, and how often the grid's
        /// islands are renewed.
        /// </summary>
        private const float EvaluationDelay = 1f;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPosition(Vector3 pos)
        {
            _position = pos;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PathfindingAgent(Pathfinding pathfinder, Vector3 position, Quaternion rotation)
        {
            _pathfinding = pathfinder;
            _position = position;
            _path = new Pathfinding.Path();
            // A negative zone is a blocked tile; any other zone costs its number per step.
            _costFunc = zone => zone;
            _speed = 1f;
        }

        /// <summary>
        /// Searches a path to the target when it is new or due again, then walks it by speed × dt.
        /// The walk ends within ObjectiveDistance of the target; an unreachable target is not
        /// walked to.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(float dt)
        {
            _nextGroundIslandsUpdate -= dt;
            if (!_hasTarget)
                return;

            _currentTimeSinceEvaluation += dt;
            if (_currentTimeSinceEvaluation >= EvaluationDelay)
            {
                if (_nextGroundIslandsUpdate <= 0f)
                {
                    _pathfinding.UpdateIslands(_costFunc);
                    _nextGroundIslandsUpdate = EvaluationDelay;
                }
                _reachability = _pathfinding.FindPath(_position, _target, _costFunc, 0f, _path);
                _currentTimeSinceEvaluation = 0f;
                // The first node is the tile the agent stands on.
                _nextNode = 1;
            }
            if (!IsObjectiveReachable)
                return;

            float step = _speed * dt;
            while (step > 0f && _hasTarget)
            {
                Vector3 waypoint = _nextNode < _path.NumNodes - 1 ? _pathfinding.PositionOf(_path.Nodes[_nextNode]) : _target;
                Vector3 offset = waypoint - _position;
                float length = offset.Length;
                if (length <= step)
                {
                    _position = waypoint;
                    step -= length;
                    if (_nextNode >= _path.NumNodes - 1)
                        _hasTarget = false;
                    _nextNode++;
                }
                else
                {
                    _position += offset * (step / length);
                    step = 0f;
                }
                if ((_target - _position).Length <= _objectiveDistance)
                    _hasTarget = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetTarget()
        {
            _hasTarget = false;
            _path.Reset();
        }

        private bool IsObjectiveReachable { [MethodImpl(MethodImplOptions.NoInlining)] get { return _reachability != Pathfinding.Reachability.Unreachable; } }

        /// <summary>
        /// Speed, CostFunc, ObjectiveDistance and Target only have setters; values given here
        /// cannot be read back through these properties.
        /// </summary>
        public float Speed { [MethodImpl(MethodImplOptions.NoInlining)] set { _speed = value; } }

        public Func<int, int> CostFunc { [MethodImpl(MethodImplOptions.NoInlining)] set { _costFunc = value; _nextGroundIslandsUpdate = 0f; } }

        public float ObjectiveDistance { [MethodImpl(MethodImplOptions.NoInlining)] set { _objectiveDistance = value; } }

        /// <summary>
        /// Where the agent stands now.
        /// </summary>
        public Vector3 Position { [MethodImpl(MethodImplOptions.NoInlining)] get { return _position; } }

        /// <summary>
        /// True while the agent has a reachable target it has not arrived at.
        /// </summary>
        public bool IsMoving { [MethodImpl(MethodImplOptions.NoInlining)] get { return _hasTarget && IsObjectiveReachable; } }

        /// <summary>
        /// Sets where to go; the path is searched at the next update.
        /// </summary>
        public Vector3 Target { [MethodImpl(MethodImplOptions.NoInlining)] set { _target = value; _hasTarget = true; _currentTimeSinceEvaluation = EvaluationDelay; } }
    }
}
