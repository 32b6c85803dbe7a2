/*
 * Keeps values of type T for the cells of a rectangular integer grid. They are stored in one flat
 * array alongside the grid's minimum and maximum corners, a row stride, a size lock, and flags for
 * a pending update and for dirty bounds or values. Changed and BoundsChanged are the events for
 * value and extent changes, and each has a protected virtual hook. Enumeration walks the flat
 * array in storage order and yields nothing while no array exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Stores a floating-point value on a uniform grid of arbitrary size.
    /// </summary>
    public partial class GridField<T> : IEnumerable<T>
    {
        public event EventHandler Changed;
        public event EventHandler BoundsChanged;

        bool sizeLocked;

        int minX;
        int minY;
        int maxX;
        int maxY;

        int stride;
        bool updating;
        bool boundsDirty;
        bool valuesDirty;

        /// <summary>
        /// Null until storage is allocated, and GetEnumerator treats that as an empty grid.
        /// </summary>
        T[] data;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GridField() { }
        
        public T this[int x, int y] { [MethodImpl(MethodImplOptions.NoInlining)]set { } }

        public bool SizeLocked { [MethodImpl(MethodImplOptions.NoInlining)]set { } }

        public GridFieldBounds Bounds { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Reserve(int x, int y) { }

        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reserve(GridFieldBounds bounds) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Resize(GridFieldBounds newBounds) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Trim() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BeginUpdate() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EndUpdate() { }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnChanged() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnBoundsChanged() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<T> GetEnumerator()
        {
            // The cast is needed because an array's own GetEnumerator is the non-generic one. When
            // data is null, a new empty array gives an enumerator that ends at once.
            return ((IEnumerable<T>)(data ?? new T[0])).GetEnumerator();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The cells a grid field covers, from (MinX, MinY) to (MaxX, MaxY).
    /// </summary>
    public struct GridFieldBounds
    {
        /// <summary>
        /// These are plain public fields, so a default GridFieldBounds has all four corners at 0.
        /// </summary>
        public int MinX;
        public int MinY;
        public int MaxX;
        public int MaxY;
    }

}
