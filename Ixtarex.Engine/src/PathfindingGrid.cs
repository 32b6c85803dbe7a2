namespace Ixtarex.Engine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class PathfindingGrid
    {
        public readonly float TileSize;
        public readonly int SizeI;
        public readonly int SizeJ;
        private readonly PathfindingGrid.Tile[] _tiles;
        private bool islandPassIsPositive;
        private Stack<PathfindingGrid.Span> spanStack;
        /// <summary>
        /// The corner of tile (0, 0): tiles run along X for i and along Z for j.
        /// </summary>
        private readonly Vector3 _min;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PathfindingGrid(Vector3 min, Vector3 max, float tileSize)
        {
            _min = min;
            TileSize = tileSize;
            SizeI = System.Math.Max(1, (int)System.Math.Ceiling((max.X - min.X) / tileSize));
            SizeJ = System.Math.Max(1, (int)System.Math.Ceiling((max.Z - min.Z) / tileSize));
            _tiles = new Tile[SizeI * SizeJ];
            spanStack = new Stack<Span>();
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public void SetTileZone(int i, int j, int zone)
        {
            _tiles[IndexOf(i, j)].Zone = (short)zone;
        }

        internal int IndexOf(int i, int j)
        {
            return j * SizeI + i;
        }

        internal Tile this[int index]
        {
            get { return _tiles[index]; }
        }

        internal bool Contains(int i, int j)
        {
            return i >= 0 && j >= 0 && i < SizeI && j < SizeJ;
        }

        /// <summary>
        /// The tile a position lies on, clamped into the grid.
        /// </summary>
        internal Indices TileAt(Vector3 position)
        {
            int i = (int)System.Math.Floor((position.X - _min.X) / TileSize);
            int j = (int)System.Math.Floor((position.Z - _min.Z) / TileSize);
            return new Indices(System.Math.Min(System.Math.Max(i, 0), SizeI - 1), System.Math.Min(System.Math.Max(j, 0), SizeJ - 1));
        }

        /// <summary>
        /// The centre of a tile, at the grid's height.
        /// </summary>
        internal Vector3 CenterOf(int i, int j)
        {
            return new Vector3(_min.X + (i + 0.5f) * TileSize, _min.Y, _min.Z + (j + 0.5f) * TileSize);
        }

        /// <summary>
        /// Gives every group of connected walkable tiles (a zone cost of 0 or more) its own island
        /// number; blocked tiles get 0. Each pass numbers with the other sign, so a tile left from
        /// the pass before is told apart.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateIslands(Func<int, int> costFunc)
        {
            islandPassIsPositive = !islandPassIsPositive;
            short sign = (short)(islandPassIsPositive ? 1 : -1);
            for (int index = 0; index < _tiles.Length; index++)
                _tiles[index].Island = 0;

            short island = 0;
            for (int index = 0; index < _tiles.Length; index++)
            {
                if (_tiles[index].Island == 0 && costFunc(_tiles[index].Zone) >= 0)
                    FloodFillIsland(index, (short)(++island * sign), costFunc);
            }
        }

        /// <summary>
        /// fillValue is a short to match Tile.Island, which caps how many distinct island values
        /// fit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FloodFillIsland(int startIndex, short fillValue, Func<int, int> costFunc)
        {
            // Row spans: each popped span is filled along i, and the rows next to it push theirs.
            spanStack.Clear();
            spanStack.Push(new Span(startIndex, startIndex));
            while (spanStack.Count > 0)
            {
                Span span = spanStack.Pop();
                int j = span.Min / SizeI;
                int i = span.Min % SizeI;
                if (_tiles[span.Min].Island != 0 || costFunc(_tiles[span.Min].Zone) < 0)
                    continue;
                int left = i, right = i;
                while (left > 0 && _tiles[IndexOf(left - 1, j)].Island == 0 && costFunc(_tiles[IndexOf(left - 1, j)].Zone) >= 0)
                    left--;
                while (right < SizeI - 1 && _tiles[IndexOf(right + 1, j)].Island == 0 && costFunc(_tiles[IndexOf(right + 1, j)].Zone) >= 0)
                    right++;
                for (int k = left; k <= right; k++)
                {
                    _tiles[IndexOf(k, j)].Island = fillValue;
                    // The tiles above and below join the island; a diagonal alone does not, as
                    // paths do not cut corners.
                    for (int dj = -1; dj <= 1; dj += 2)
                    {
                        if (Contains(k, j + dj))
                        {
                            int next = IndexOf(k, j + dj);
                            if (_tiles[next].Island == 0 && costFunc(_tiles[next].Zone) >= 0)
                                spanStack.Push(new Span(next, next));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tile is a struct held by value in _tiles, so changing a Tile copied out of the array
        /// leaves the grid unchanged.
        /// </summary>
        public struct Tile
        {
            /// <summary>
            /// Zone and Island are short, so both are limited to -32768..32767 even though
            /// SetTileZone takes an int zone.
            /// </summary>
            public short Zone;
            public short Island;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Tile(short zone, short island)
            {
                this.Zone = zone;
                this.Island = island;
            }
        }

        public struct Indices
        {
            public int i;
            public int j;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Indices(int i, int j)
            {
                this.i = i;
                this.j = j;
            }
        }

        /// <summary>
        /// A value-type pair of bounds, so pushing one onto spanStack stores a copy rather than a
        /// reference.
        /// </summary>
        private struct Span
        {
            public int Min;
            public int Max;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Span(int min, int max)
            {
                this.Min = min;
                this.Max = max;
            }
        }
    }
}
