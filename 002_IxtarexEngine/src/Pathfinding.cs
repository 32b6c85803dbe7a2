namespace Ixtarex.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class Pathfinding
    {
        /// <summary>
        /// Costs are scaled by 10 so a diagonal step stays an integer: 10 × √2 ≈ 14.14, kept as 14.
        /// One diagonal step (14) therefore costs less than a straight step across plus one down
        /// (20), but more than a single straight step (10).
        /// </summary>
        private const int CostOneTile = 10;
        private const int CostOneTileDiagonal = 14;
        private const int NumGridNodeMax = 6000;
        private readonly int MaxInvestigatedNodes;
        private PathfindingGrid _grid;
        private int _nextPooledNode;
        private readonly Pathfinding.PathNode[] _gridNodes;
        private readonly int[] _pooledNodeMap;
        private readonly Pathfinding.PathNode[] _potentialNodes;
        private int _numPotentialNodes;
        private int _requestStamp;
        private int _numInvestigatedNodes;
        private int _lifetimeNumInvestigatedNodes;
        private readonly bool[] neighborWalkability;
        private readonly PathfindingGrid.Indices[] neighborOffsets;
        private int jpsCurrentWalkable;
        /// <summary>
        /// Jump-point entries are stored as short, so any index kept in these lists must fit in
        /// -32768..32767.
        /// </summary>
        private List<short>[][] jpsCurrentData;
        /// <summary>
        /// Keyed by an int walkable value, holding one jagged table of per-row lists for each key.
        /// </summary>
        private readonly Dictionary<int, List<short>[][]> jpsDB;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Pathfinding(PathfindingGrid grid)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InvestigateAdjacentNode(PathNode node, PathNode adjacentNode, int relativeCost, PathNode targetNode, Func<int, int> costFunc, float maxDistance)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InvestigateNode(PathNode node, PathNode targetNode, Func<int, int> costFunc, float maxDistance)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetSearch()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddPotentialNode(PathNode node)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetZoneArea(Rect area, int zone)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateIslands(Func<int, int> costFunc)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BubbleUp(int bubbleIndex)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SiftDown()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RenderDebug()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IdentifySuccessors(PathNode node, PathNode end, float maxDistance)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TestForJump(PathNode node, PathfindingGrid.Indices neighborIndex, PathfindingGrid.Indices endIndex, float maxDistance)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitializeJumpPoints(Func<int, int> costFunc)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeJumpPoints(int walkable)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetAreaDirty(PathfindingGrid.Indices start, PathfindingGrid.Indices end, int walkable)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateDirtyAreas(int walkable)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateJumpPointsArea(PathfindingGrid.Indices start, PathfindingGrid.Indices end, int walkable)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateJumpPointsHorizontal(int jMin, int jMax, int walkable)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateJumpPointsVertical(int iMin, int iMax, int walkable)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitJumpPointDB(int walkable)
        {
        }

        /// <summary>
        /// The row list is passed by reference, so entries added here land in the shared table, not
        /// a copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        private void AddJumpPoint(int dir, List<short> row, int jumpIndex, bool isJump)
        {
        }

        public int LifetimeQueryCost { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public int LastQueryCost { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public class Path
        {
            public List<Pathfinding.PathNode> Nodes;

            public int NumNodes { [MethodImpl(MethodImplOptions.NoInlining)] get; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Reset()
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Path()
            {
            }
        }

        /// <summary>
        /// Unreachable is the zero value, so a Reachability that was never assigned reads as
        /// Unreachable. The members run 0 to 3 in this order, so reordering them changes any stored
        /// or compared number.
        /// </summary>
        public enum Reachability
        {
            Unreachable,
            Approachable,
            Reachable,
            CloselyReachable
        }

        /// <summary>
        /// PathNode is a class, so PreviousNode links share nodes; changing a node reached through
        /// one path changes it for every holder.
        /// </summary>
        public class PathNode
        {
            public Pathfinding.PathNode PreviousNode;
            public PathfindingGrid.Tile Tile;
            public int RequestStamp;
            public int PotentialNodesIndex;
            public int GridIndex;
            public int i;
            public int j;
            public PathNode.SearchStatus Status;
            public int TotalCost;
            private int currentCost;
            private int remainingCost;
            public float Distance;

            public int CurrentCost { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

            public int RemainingCost { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
            public void Reset(int requestId, int i, int j, PathfindingGrid.Tile tile)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public PathNode()
            {
            }

            /// <summary>
            /// NotInvestigated is the zero value, so a newly built PathNode whose Status was never
            /// set reads as NotInvestigated.
            /// </summary>
            public enum SearchStatus
            {
                NotInvestigated,
                Potential,
                Investigated,
                Path,
                PathStart,
                PathClear
            }
        }
    }
}
