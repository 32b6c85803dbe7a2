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

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PathfindingGrid(Vector3 min, Vector3 max, float tileSize)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public void SetTileZone(int i, int j, int zone)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateIslands(Func<int, int> costFunc)
        {
        }

        /// <summary>
        /// fillValue is a short to match Tile.Island, which caps how many distinct island values
        /// fit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FloodFillIsland(int startIndex, short fillValue, Func<int, int> costFunc)
        {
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
