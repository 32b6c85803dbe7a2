using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Buckets ObjectInfo entries into square cells of side cellSize. positionSelector decides
    /// which 2D point places each object.
    /// </summary>
    public class CullingGrid
    {
        public struct Key : IEquatable<Key>
        {
            public int X, Y;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Key(Vector2 position, float cellSize) : this()
            {

            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void GetRangeEdgeKeys(AxisBox2 box, float cellSize, out Key minKey, out Key maxKey)
            {
                minKey = default;
                maxKey = default;
            }

            public bool Equals(Key other)
            {
                // Two keys are equal only when both cell coordinates match.
                return X == other.X && Y == other.Y;
            }
        }

        private float cellSize;
        private Dictionary<Key, List<PvsManager.ObjectInfo>> cells;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CullingGrid(float cellSize, Func<PvsManager.ObjectInfo, Vector2> positionSelector)
        {
        }

        public float CellSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(PvsManager.ObjectInfo value)
        {
        }

        public Func<PvsManager.ObjectInfo, Vector2> PositionSelector
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        /// <summary>
        /// A get-only auto-property, so it can only be assigned from the constructor.
        /// </summary>
        public IEnumerable<PvsManager.ObjectInfo> AllPoints
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Recell()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TrimExcess()
        {
        }
    }
}
