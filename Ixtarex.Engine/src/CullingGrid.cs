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

            /// <summary>
            /// The cell holding the position: cells of side cellSize from the origin, so (-0.5, 3)
            /// with a side of 2 is in cell (-1, 1).
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public Key(Vector2 position, float cellSize) : this()
            {
                X = (int)System.Math.Floor(position.X / cellSize);
                Y = (int)System.Math.Floor(position.Y / cellSize);
            }

            /// <summary>
            /// The cells of the box's lowest and highest corners: every cell the box touches lies
            /// between them.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void GetRangeEdgeKeys(AxisBox2 box, float cellSize, out Key minKey, out Key maxKey)
            {
                minKey = new Key(box.Min, cellSize);
                maxKey = new Key(box.Max, cellSize);
            }

            public bool Equals(Key other)
            {
                // Two keys are equal only when both cell coordinates match.
                return X == other.X && Y == other.Y;
            }
        }

        private float cellSize;
        private Dictionary<Key, List<PvsManager.ObjectInfo>> cells;

        private Func<PvsManager.ObjectInfo, Vector2> positionSelector;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CullingGrid(float cellSize, Func<PvsManager.ObjectInfo, Vector2> positionSelector)
        {
            this.cellSize = cellSize;
            this.positionSelector = positionSelector;
            cells = new Dictionary<Key, List<PvsManager.ObjectInfo>>();
            AllPoints = System.Linq.Enumerable.SelectMany(cells.Values, cell => cell);
        }

        /// <summary>
        /// Changing the side of the cells puts every entry in its new cell.
        /// </summary>
        public float CellSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { cellSize = value; Recell(); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(PvsManager.ObjectInfo value)
        {
            var key = new Key(positionSelector(value), cellSize);
            List<PvsManager.ObjectInfo> cell;
            if (!cells.TryGetValue(key, out cell))
            {
                cell = new List<PvsManager.ObjectInfo>();
                cells.Add(key, cell);
            }
            cell.Add(value);
        }

        public Func<PvsManager.ObjectInfo, Vector2> PositionSelector
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { positionSelector = value; Recell(); }
        }

        /// <summary>
        /// A get-only auto-property, so it can only be assigned from the constructor.
        /// </summary>
        public IEnumerable<PvsManager.ObjectInfo> AllPoints
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Every entry of the grid, with the key of its cell.
        /// </summary>
        public IEnumerable<Tuple<Key, PvsManager.ObjectInfo>> Objects
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return System.Linq.Enumerable.SelectMany(cells, cell => cell.Value, (cell, value) => Tuple.Create(cell.Key, value)); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Recell()
        {
            var all = new List<PvsManager.ObjectInfo>(AllPoints);
            cells.Clear();
            foreach (var value in all)
                Add(value);
        }

        /// <summary>
        /// Empty cells go and the others keep no spare room.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TrimExcess()
        {
            foreach (var key in new List<Key>(cells.Keys))
            {
                if (cells[key].Count == 0)
                    cells.Remove(key);
                else
                    cells[key].TrimExcess();
            }
            cells.TrimExcess();
        }
    }
}
