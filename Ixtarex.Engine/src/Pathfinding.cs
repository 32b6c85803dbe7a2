/*
 * Finds least-cost routes across a PathfindingGrid's tiles with A*. FindPath resets the search and
 * rejects endpoints that are blocked by their zone cost or lie on different islands. It then pops
 * the cheapest open node from a binary min-heap and lets InvestigateNode relax its eight
 * neighbours through InvestigateAdjacentNode. Search nodes come from a fixed pool that GetNode
 * reuses across searches, matched to tiles through _pooledNodeMap and a per-search stamp, so
 * nothing is cleared between queries. Island numbers are only as fresh as the last UpdateIslands
 * call, so after SetZoneArea or a new cost function it should run before FindPath. All search
 * state lives in instance fields, so one instance runs one search at a time.
 */
namespace Ixtarex.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class Pathfinding
    {
        /// <summary>
        /// Step costs are scaled by ten: 14/10 approximates the √2 length of a diagonal, so integer
        /// costs keep a diagonal step about 1.4 times a straight one.
        /// </summary>
        private const int CostOneTile = 10;
        private const int CostOneTileDiagonal = 14;
        /// <summary>
        /// Caps the node pool, the heap and the expansions per search at 6000 each; a search that
        /// reaches that many expansions ends as Unreachable.
        /// </summary>
        private const int NumGridNodeMax = 6000;
        private readonly int MaxInvestigatedNodes;
        private PathfindingGrid _grid;
        /// <summary>
        /// Count of pool slots handed out in the current search; slots at or past it still hold
        /// nodes from earlier searches.
        /// </summary>
        private int _nextPooledNode;
        private readonly Pathfinding.PathNode[] _gridNodes;
        /// <summary>
        /// One entry per tile holding its pool slot plus one, so the array's initial zeros mean no
        /// node. Entries are never cleared; GetNode tells stale ones apart by slot range, stamp and
        /// GridIndex.
        /// </summary>
        private readonly int[] _pooledNodeMap;
        /// <summary>
        /// Open set as a binary min-heap on TotalCost, in the first _numPotentialNodes slots; each
        /// node keeps its slot in PotentialNodesIndex.
        /// </summary>
        private readonly Pathfinding.PathNode[] _potentialNodes;
        private int _numPotentialNodes;
        /// <summary>
        /// Raised once per search; a pooled node whose RequestStamp differs belongs to an earlier
        /// search.
        /// </summary>
        private int _requestStamp;
        private int _numInvestigatedNodes;
        private int _lifetimeNumInvestigatedNodes;
        /// <summary>
        /// Walkability of the four straight neighbours of the node being expanded, written before
        /// the diagonals read it.
        /// </summary>
        private readonly bool[] neighborWalkability;
        private readonly PathfindingGrid.Indices[] neighborOffsets;
        private int jpsCurrentWalkable;
        private List<short>[][] jpsCurrentData;
        private readonly Dictionary<int, List<short>[][]> jpsDB;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Pathfinding(PathfindingGrid grid)
        {
            _grid = grid;
            MaxInvestigatedNodes = NumGridNodeMax;
            // Pool and heap arrays start as null slots; GetNode creates PathNode objects on first
            // use and keeps them for later searches.
            _gridNodes = new PathNode[NumGridNodeMax];
            _pooledNodeMap = new int[grid.SizeI * grid.SizeJ];
            _potentialNodes = new PathNode[NumGridNodeMax];
            // One slot for each of the four straight offsets at the start of neighborOffsets;
            // diagonals index into it by the sign of their offset.
            neighborWalkability = new bool[4];
            // The four straight neighbours first, then the diagonals.
            neighborOffsets = new[]
            {
                new PathfindingGrid.Indices(1, 0), new PathfindingGrid.Indices(-1, 0),
                new PathfindingGrid.Indices(0, 1), new PathfindingGrid.Indices(0, -1),
                new PathfindingGrid.Indices(1, 1), new PathfindingGrid.Indices(-1, 1),
                new PathfindingGrid.Indices(1, -1), new PathfindingGrid.Indices(-1, -1)
            };
            jpsDB = new Dictionary<int, List<short>[][]>();
        }

        /// <summary>
        /// Searches the cheapest path over the grid's tiles from start to end (A*, straight and
        /// diagonal steps; a diagonal needs both straight tiles beside it free). A tile whose zone
        /// costFunc gives below 0 is blocked, other zones add their cost to each step onto them;
        /// with maxDistance above 0 no path runs further. path gets the tiles from start to end.
        /// Unreachable when the end is blocked, on another island or out of reach.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Reachability FindPath(Vector3 start, Vector3 end, Func<int, int> costFunc, float maxDistance, Path path)
        {
            // Cleared before any early return, so an Unreachable result always leaves path empty.
            path.Reset();
            // Bumps the stamp so every pooled node from the previous search counts as absent.
            ResetSearch();
            // TileAt clamps, so positions outside the grid snap to the nearest edge tile.
            var startIndices = _grid.TileAt(start);
            var endIndices = _grid.TileAt(end);
            var startTile = _grid[_grid.IndexOf(startIndices.i, startIndices.j)];
            var endTile = _grid[_grid.IndexOf(endIndices.i, endIndices.j)];
            // Island numbers come from the last UpdateIslands; if zones or the cost function
            // changed since, this check works on stale islands.
            if (costFunc(startTile.Zone) < 0 || costFunc(endTile.Zone) < 0 || startTile.Island != endTile.Island)
                return Reachability.Unreachable;

            // Right after ResetSearch the pool is empty, so these never return null. With start
            // and end on one tile both are the same node, and the first pop returns a one-node
            // path.
            PathNode startNode = GetNode(startIndices.i, startIndices.j);
            PathNode targetNode = GetNode(endIndices.i, endIndices.j);
            startNode.CurrentCost = 0;
            // Example: a start 3 tiles off in i and 1 in j gives 10 × 4 − 6 × 1 = 34, which is two
            // straight steps plus one diagonal.
            startNode.RemainingCost = Heuristic(startNode, targetNode);
            AddPotentialNode(startNode);

            // Hitting MaxInvestigatedNodes ends the loop as Unreachable even when a route exists.
            while (_numPotentialNodes > 0 && _numInvestigatedNodes < MaxInvestigatedNodes)
            {
                // Pops the minimum: the last heap entry moves to the root, takes index 0 and sifts
                // down. With one entry left it stays in place while the count drops to 0.
                PathNode node = _potentialNodes[0];
                _potentialNodes[0] = _potentialNodes[--_numPotentialNodes];
                _potentialNodes[0].PotentialNodesIndex = 0;
                SiftDown();

                // The target counts as reached only when popped, not when first discovered.
                // Walkable zones add costs of 0 or more, so the heuristic never overestimates and
                // the popped cost is the lowest.
                if (node == targetNode)
                {
                    // Following PreviousNode back from the target ends at the start, whose
                    // PreviousNode Reset left null; inserting at 0 leaves Nodes ordered start to
                    // end.
                    for (PathNode n = node; n != null; n = n.PreviousNode)
                    {
                        n.Status = PathNode.SearchStatus.Path;
                        path.Nodes.Insert(0, n);
                    }
                    // Set after the loop, replacing the Path status the loop gave the start node.
                    startNode.Status = PathNode.SearchStatus.PathStart;
                    return Reachability.Reachable;
                }
                InvestigateNode(node, targetNode, costFunc, maxDistance);
            }
            return Reachability.Unreachable;
        }

        /// <summary>
        /// The centre of a path node's tile.
        /// </summary>
        public Vector3 PositionOf(PathNode node)
        {
            return _grid.CenterOf(node.i, node.j);
        }

        /// <summary>
        /// The node of tile (i, j) for this search, taken from the pool the first time; null when
        /// the pool is used up.
        /// </summary>
        private PathNode GetNode(int i, int j)
        {
            int gridIndex = _grid.IndexOf(i, j);
            // The map stores slot plus one, so an untouched entry becomes -1 here.
            int pooled = _pooledNodeMap[gridIndex] - 1;
            // A stale entry can point below _nextPooledNode at a slot this search already gave to
            // another tile, which is why GridIndex is compared as well as the stamp.
            if (pooled >= 0 && pooled < _nextPooledNode && _gridNodes[pooled].RequestStamp == _requestStamp && _gridNodes[pooled].GridIndex == gridIndex)
                return _gridNodes[pooled];
            // With the pool exhausted, null is returned and InvestigateAdjacentNode skips that
            // neighbour.
            if (_nextPooledNode >= _gridNodes.Length)
                return null;
            PathNode node = _gridNodes[_nextPooledNode] ?? (_gridNodes[_nextPooledNode] = new PathNode());
            node.Reset(_requestStamp, i, j, _grid[gridIndex]);
            node.GridIndex = gridIndex;
            _pooledNodeMap[gridIndex] = ++_nextPooledNode;
            return node;
        }

        /// <summary>
        /// The cost of the shortest free walk between two tiles (straight and diagonal steps).
        /// </summary>
        private static int Heuristic(PathNode from, PathNode to)
        {
            // Octile distance: 10 per tile of di + dj, with min(di, dj) of them turned into
            // diagonals that each save 2 × 10 − 14 = 6.
            int di = System.Math.Abs(from.i - to.i), dj = System.Math.Abs(from.j - to.j);
            return CostOneTile * (di + dj) + (CostOneTileDiagonal - 2 * CostOneTile) * System.Math.Min(di, dj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InvestigateAdjacentNode(PathNode node, PathNode adjacentNode, int relativeCost, PathNode targetNode, Func<int, int> costFunc, float maxDistance)
        {
            // null comes from an exhausted pool; Investigated nodes are already closed.
            if (adjacentNode == null || adjacentNode.Status == PathNode.SearchStatus.Investigated)
                return;
            // relativeCost / 10 gives 1 tile straight or 1.4 diagonal, so a diagonal with TileSize
            // 2 adds 2.8.
            float distance = node.Distance + _grid.TileSize * relativeCost / CostOneTile;
            // A maxDistance of 0 or less turns the limit off. A node over the limit is dropped
            // here but may still be reached later by a shorter route.
            if (maxDistance > 0f && distance > maxDistance)
                return;
            // Entering a tile adds its zone cost: a straight step onto zone 3 costs 10 + 3 = 13.
            int cost = node.CurrentCost + relativeCost + costFunc(adjacentNode.Tile.Zone);
            bool potential = adjacentNode.Status == PathNode.SearchStatus.Potential;
            // A node already open is improved only by a strictly lower cost; on a tie the earlier
            // parent stays.
            if (potential && cost >= adjacentNode.CurrentCost)
                return;
            adjacentNode.PreviousNode = node;
            adjacentNode.Distance = distance;
            adjacentNode.CurrentCost = cost;
            adjacentNode.RemainingCost = Heuristic(adjacentNode, targetNode);
            // A lower cost can only move a node toward the root, so BubbleUp alone restores the
            // heap order.
            if (potential)
                BubbleUp(adjacentNode.PotentialNodesIndex);
            else
                AddPotentialNode(adjacentNode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InvestigateNode(PathNode node, PathNode targetNode, Func<int, int> costFunc, float maxDistance)
        {
            // Marked closed before its neighbours are relaxed, so their expansion never reopens
            // it.
            node.Status = PathNode.SearchStatus.Investigated;
            _numInvestigatedNodes++;
            _lifetimeNumInvestigatedNodes++;
            // The order of neighborOffsets matters: the four straight entries fill
            // neighborWalkability before any diagonal reads it.
            for (int k = 0; k < neighborOffsets.Length; k++)
            {
                int i = node.i + neighborOffsets[k].i, j = node.j + neighborOffsets[k].j;
                // Tiles outside the grid count as blocked.
                bool walkable = _grid.Contains(i, j) && costFunc(_grid[_grid.IndexOf(i, j)].Zone) >= 0;
                // For offset (1, -1), i > 0 picks slot 0, tile (i+1, j), and j < 0 picks slot 3,
                // tile (i, j−1); both must be walkable.
                if (k < neighborWalkability.Length)
                    neighborWalkability[k] = walkable;
                // A diagonal step needs the straight tiles it passes between free.
                else if (!neighborWalkability[neighborOffsets[k].i > 0 ? 0 : 1] || !neighborWalkability[neighborOffsets[k].j > 0 ? 2 : 3])
                    continue;
                // k < 4 is a straight step costing 10; the remaining four are diagonals costing
                // 14.
                if (walkable)
                    InvestigateAdjacentNode(node, GetNode(i, j), k < 4 ? CostOneTile : CostOneTileDiagonal, targetNode, costFunc, maxDistance);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetSearch()
        {
            // Raising the stamp invalidates every pooled node at once, without clearing
            // _pooledNodeMap or the pool.
            _requestStamp++;
            _nextPooledNode = 0;
            _numPotentialNodes = 0;
            _numInvestigatedNodes = 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddPotentialNode(PathNode node)
        {
            // With the heap full, the node is neither marked Potential nor queued.
            if (_numPotentialNodes >= _potentialNodes.Length)
                return;
            node.Status = PathNode.SearchStatus.Potential;
            node.PotentialNodesIndex = _numPotentialNodes;
            _potentialNodes[_numPotentialNodes++] = node;
            BubbleUp(node.PotentialNodesIndex);
        }

        /// <summary>
        /// Gives the zone to every tile whose centre lies in area (X along the grid's X, Y along
        /// its Z).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetZoneArea(Rect area, int zone)
        {
            // Checks every tile's centre with inclusive bounds, so a centre exactly on an edge
            // counts. Islands are not renewed here, so UpdateIslands has to follow before FindPath
            // relies on them.
            for (int j = 0; j < _grid.SizeJ; j++)
            {
                for (int i = 0; i < _grid.SizeI; i++)
                {
                    Vector3 center = _grid.CenterOf(i, j);
                    if (center.X >= area.X && center.X <= area.XMax && center.Z >= area.Y && center.Z <= area.YMax)
                        _grid.SetTileZone(i, j, zone);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateIslands(Func<int, int> costFunc)
        {
            // Pass the same cost function FindPath will get, since its island check assumes the
            // islands were built with it.
            _grid.UpdateIslands(costFunc);
        }

        /// <summary>
        /// Moves the potential node at bubbleIndex up the heap while it costs less than its
        /// parent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BubbleUp(int bubbleIndex)
        {
            while (bubbleIndex > 0)
            {
                // The parent of slot k is (k − 1) / 2, so slot 5 sits under slot 2; a tie stops
                // the climb.
                int parent = (bubbleIndex - 1) / 2;
                if (_potentialNodes[bubbleIndex].TotalCost >= _potentialNodes[parent].TotalCost)
                    break;
                Swap(bubbleIndex, parent);
                bubbleIndex = parent;
            }
        }

        /// <summary>
        /// Moves the first potential node down the heap while a child costs less.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SiftDown()
        {
            int index = 0;
            while (true)
            {
                // The children of slot k are 2k + 1 and 2k + 2, counted only below
                // _numPotentialNodes.
                int smallest = index, left = 2 * index + 1, right = left + 1;
                if (left < _numPotentialNodes && _potentialNodes[left].TotalCost < _potentialNodes[smallest].TotalCost)
                    smallest = left;
                if (right < _numPotentialNodes && _potentialNodes[right].TotalCost < _potentialNodes[smallest].TotalCost)
                    smallest = right;
                if (smallest == index)
                    return;
                Swap(index, smallest);
                index = smallest;
            }
        }

        private void Swap(int a, int b)
        {
            PathNode node = _potentialNodes[a];
            _potentialNodes[a] = _potentialNodes[b];
            _potentialNodes[b] = node;
            // Keeping PotentialNodesIndex in step lets InvestigateAdjacentNode find a node's slot
            // for BubbleUp.
            _potentialNodes[a].PotentialNodesIndex = a;
            _potentialNodes[b].PotentialNodesIndex = b;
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

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        private void AddJumpPoint(int dir, List<short> row, int jumpIndex, bool isJump)
        {
        }

        /// <summary>
        /// Expansions summed over every search of this instance; ResetSearch does not clear it.
        /// </summary>
        public int LifetimeQueryCost { [MethodImpl(MethodImplOptions.NoInlining)] get { return _lifetimeNumInvestigatedNodes; } }

        /// <summary>
        /// Expansions in the latest search; it never exceeds the 6000 cap.
        /// </summary>
        public int LastQueryCost { [MethodImpl(MethodImplOptions.NoInlining)] get { return _numInvestigatedNodes; } }

        /// <summary>
        /// Filled in start-to-end order when FindPath returns Reachable; FindPath empties it first.
        /// </summary>
        public class Path
        {
            public List<Pathfinding.PathNode> Nodes;

            public int NumNodes { [MethodImpl(MethodImplOptions.NoInlining)] get { return Nodes.Count; } }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Reset()
            {
                Nodes.Clear();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Path()
            {
                Nodes = new List<PathNode>();
            }
        }

        /// <summary>
        /// FindPath returns only Unreachable and Reachable.
        /// </summary>
        public enum Reachability
        {
            Unreachable,
            Approachable,
            Reachable,
            CloselyReachable
        }

        /// <summary>
        /// Pooled per-tile search record, valid for a search only while its RequestStamp matches
        /// that search's stamp.
        /// </summary>
        public class PathNode
        {
            /// <summary>
            /// Parent on the cheapest route found so far; null for the start node.
            /// </summary>
            public Pathfinding.PathNode PreviousNode;
            public PathfindingGrid.Tile Tile;
            public int RequestStamp;
            public int PotentialNodesIndex;
            public int GridIndex;
            public int i;
            public int j;
            public PathNode.SearchStatus Status;
            /// <summary>
            /// Kept equal to the two costs' sum by their setters and by Reset; the heap orders by
            /// it.
            /// </summary>
            public int TotalCost;
            private int currentCost;
            private int remainingCost;
            /// <summary>
            /// World distance from the start along PreviousNode links, compared against
            /// maxDistance.
            /// </summary>
            public float Distance;

            /// <summary>
            /// Setting either cost makes TotalCost their sum.
            /// </summary>
            public int CurrentCost { [MethodImpl(MethodImplOptions.NoInlining)] get { return currentCost; } [MethodImpl(MethodImplOptions.NoInlining)] set { currentCost = value; TotalCost = currentCost + remainingCost; } }

            public int RemainingCost { [MethodImpl(MethodImplOptions.NoInlining)] set { remainingCost = value; TotalCost = currentCost + remainingCost; } }

            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
            public void Reset(int requestId, int i, int j, PathfindingGrid.Tile tile)
            {
                RequestStamp = requestId;
                this.i = i;
                this.j = j;
                Tile = tile;
                PreviousNode = null;
                Status = SearchStatus.NotInvestigated;
                // Zeroed directly, bypassing the setters; GridIndex is left for GetNode to set.
                currentCost = remainingCost = TotalCost = 0;
                Distance = 0f;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public PathNode()
            {
            }

            public enum SearchStatus
            {
                NotInvestigated,
                Potential,
                Investigated,
                /// <summary>
                /// Path and PathStart mark the result of a successful FindPath; Potential and
                /// Investigated mark the open and closed sets.
                /// </summary>
                Path,
                PathStart,
                PathClear
            }
        }
    }
}
