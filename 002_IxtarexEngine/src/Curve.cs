namespace Ixtarex.Engine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    using Ixtarex.Templates;
    using Ixtarex.Util;

    public partial class Curve : IEnumerable<CurveKey>, IEnumerable
    {
        /// <summary>
        /// Passed by ref, so the method may replace the caller's cursor object as well as fill in
        /// its fields.
        /// </summary>
        private CurveCursor evaluationCursor;
        private bool argumentRangeDirty;
        private CurveWrapMode beforeWrapMode;
        private CurveWrapMode afterWrapMode;
        private EventHandler changed;
        private ItemEventHandler<CurveKey> keyAdded;
        private ItemEventHandler<CurveKey> keyRemoved;
        private ValueChangedEventHandler<CurveKey> keyChanged;
        [TemplateIgnore(false)]
        private List<CurveKey> keys;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Curve()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Curve(Curve other)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(Vector2 value, CurveInterpolation interpolation = CurveInterpolation.Cubic)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Add(CurveKey key)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetKey(CurveKey fromKey, CurveKey toKey)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InsertKey(CurveKey key)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveKey(CurveKey key)
        {
        }

        public float this[float argument]
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return default(float);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnChanged()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnKeyAdded(CurveKey key)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnKeyRemoved(CurveKey key)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnKeyChanged(CurveKey oldKey, CurveKey newKey)
        {
        }

        /// <summary>
        /// Passed by ref, so the method may replace the caller's cursor object, not only update its
        /// fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetCursor(float argument, ref CurveCursor curveCursor)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetKeyPair(float argument, out CurveKey firstKey, out int firstKeyIndex, out CurveKey secondKey, out int secondKeyIndex)
        {
            // C# requires every out parameter to be assigned before return. Here the keys come
            // back null and both indices 0.
            firstKey = default(CurveKey);
            secondKey = default(CurveKey);
            firstKeyIndex = 0;
            secondKeyIndex = 0;
        }

        public CurveWrapMode BeforeWrapMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
            }
        }

        public CurveWrapMode AfterWrapMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
            }
        }

        public event EventHandler Changed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
            }
        }

        public event ItemEventHandler<CurveKey> KeyAdded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
            }
        }

        public event ItemEventHandler<CurveKey> KeyRemoved
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
            }
        }

        public event ValueChangedEventHandler<CurveKey> KeyChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
            }
        }

        /// <summary>
        /// Returns the curve's own list, not a copy. A List&lt;T&gt; enumerator throws
        /// InvalidOperationException if keys are added or removed while it is being enumerated.
        /// </summary>
        public IEnumerable<CurveKey> Keys
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return this.keys;
            }
        }

        public bool Empty
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return default(bool);
            }
        }
    }

    public class CurveKey
    {
        public CurveInterpolation Interpolation;
        public int Id;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CurveKey()
        {
        }
    }

    /// <summary>
    /// Holds a pair of neighbouring keys and their indices in the key list, plus an interpolation
    /// factor between them.
    /// </summary>
    internal class CurveCursor
    {
        public Curve Curve;
        public CurveKey Key1;
        public CurveKey Key2;
        public int KeyIndex1;
        public int KeyIndex2;
        public float Factor;

        public float EvaluatedValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return default(float);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CurveCursor()
        {
        }
    }
}
