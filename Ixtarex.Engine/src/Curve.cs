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

        /// <summary>
        /// Where GetValue last read the curve.
        /// </summary>
        private float playPosition;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Curve()
        {
            keys = new List<CurveKey>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Curve(Curve other)
        {
            keys = new List<CurveKey>(other.keys);
            beforeWrapMode = other.beforeWrapMode;
            afterWrapMode = other.afterWrapMode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(Vector2 value, CurveInterpolation interpolation = CurveInterpolation.Cubic)
        {
            Add(new CurveKey { Value = value, Interpolation = interpolation, Id = keys.Count });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Add(CurveKey key)
        {
            InsertKey(key);
            OnKeyAdded(key);
            OnChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetKey(CurveKey fromKey, CurveKey toKey)
        {
            keys.Remove(fromKey);
            InsertKey(toKey);
            OnKeyChanged(fromKey, toKey);
            OnChanged();
        }

        /// <summary>
        /// Keeps the keys ordered by argument; a key goes after those with the same argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InsertKey(CurveKey key)
        {
            int index = keys.FindIndex(k => k.Value.X > key.Value.X);
            keys.Insert(index < 0 ? keys.Count : index, key);
            argumentRangeDirty = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveKey(CurveKey key)
        {
            if (keys.Remove(key))
            {
                argumentRangeDirty = true;
                OnKeyRemoved(key);
                OnChanged();
            }
        }

        /// <summary>
        /// The value at argument; an argument outside the keys is brought in by the wrap modes.
        /// </summary>
        public float this[float argument]
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                GetCursor(argument, ref evaluationCursor);
                return evaluationCursor.EvaluatedValue;
            }
        }

        /// <summary>
        /// The span of the keys' arguments, from the first to the last.
        /// </summary>
        public float Duration
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return keys.Count == 0 ? 0f : keys[keys.Count - 1].Value.X - keys[0].Value.X;
            }
        }

        /// <summary>
        /// True when a key of the curve lies below zero.
        /// </summary>
        public bool HasNegativeMinium
        {
            get { return NegativeMinium < 0f; }
        }

        /// <summary>
        /// The lowest value of the curve's keys when it is below zero; 0 otherwise.
        /// </summary>
        public float NegativeMinium
        {
            get
            {
                float minimum = 0f;
                foreach (CurveKey key in keys)
                    minimum = System.Math.Min(minimum, key.Value.Y);
                return minimum;
            }
        }

        /// <summary>
        /// Moves the play position by time and gives the value there; a negative time puts the play
        /// position at -time. With loop the position wraps over the keys, otherwise the wrap modes
        /// apply.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetValue(float time, bool loop)
        {
            playPosition = time < 0f ? -time : playPosition + time;
            float argument = playPosition;
            if (loop && keys.Count > 1 && Duration > 0f)
            {
                float first = keys[0].Value.X;
                argument = first + Wrap(argument - first, Duration);
            }
            return this[argument];
        }

        /// <summary>
        /// Wraps the value over the keys when Sample reads it.
        /// </summary>
        public bool Loop { get; set; }

        /// <summary>
        /// Puts the play position back at the start.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start()
        {
            playPosition = 0f;
            sampledTime = 0f;
        }

        /// <summary>
        /// How fast Sample plays the curve: the time passed since the last Sample moves the play
        /// position TimeSpeed times as far (1: as given, 0.5: half as fast, 0: held), so a change
        /// of speed makes the curve go on from where it is.
        /// </summary>
        public float TimeSpeed { get; set; } = 1f;

        /// <summary>
        /// The time from the start that Sample was last given.
        /// </summary>
        private float sampledTime;

        /// <summary>
        /// The value at a time from the start: wrapped over the keys with Loop, otherwise the wrap
        /// modes apply.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float Sample(Time time)
        {
            playPosition += (time.Seconds - sampledTime) * TimeSpeed;
            sampledTime = time.Seconds;
            float argument = playPosition;
            if (Loop && keys.Count > 1 && Duration > 0f)
            {
                float first = keys[0].Value.X;
                argument = first + Wrap(argument - first, Duration);
            }
            return this[argument];
        }

        static float Wrap(float offset, float length)
        {
            float wrapped = offset % length;
            return wrapped < 0f ? wrapped + length : wrapped;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnChanged()
        {
            changed?.Invoke(this, EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnKeyAdded(CurveKey key)
        {
            keyAdded?.Invoke(this, new ItemEventArgs<CurveKey>(key));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnKeyRemoved(CurveKey key)
        {
            keyRemoved?.Invoke(this, new ItemEventArgs<CurveKey>(key));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnKeyChanged(CurveKey oldKey, CurveKey newKey)
        {
            keyChanged?.Invoke(this, new ValueChangedEventArgs<CurveKey>(oldKey, newKey));
        }

        /// <summary>
        /// Passed by ref, so the method may replace the caller's cursor object, not only update its
        /// fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetCursor(float argument, ref CurveCursor curveCursor)
        {
            if (curveCursor == null)
                curveCursor = new CurveCursor { Curve = this };
            if (keys.Count == 0)
            {
                curveCursor.Key1 = curveCursor.Key2 = null;
                return;
            }

            // An argument outside the keys is brought in: Loop wraps it over the keys' span,
            // Clamp holds it at the nearest end.
            float first = keys[0].Value.X, last = keys[keys.Count - 1].Value.X;
            if (argument < first && beforeWrapMode == CurveWrapMode.Loop && last > first)
                argument = first + Wrap(argument - first, last - first);
            else if (argument > last && afterWrapMode == CurveWrapMode.Loop && last > first)
                argument = first + Wrap(argument - first, last - first);
            argument = System.Math.Min(System.Math.Max(argument, first), last);

            GetKeyPair(argument, out curveCursor.Key1, out curveCursor.KeyIndex1, out curveCursor.Key2, out curveCursor.KeyIndex2);
            float span = curveCursor.Key2.Value.X - curveCursor.Key1.Value.X;
            curveCursor.Factor = span > 0f ? (argument - curveCursor.Key1.Value.X) / span : 0f;
        }

        /// <summary>
        /// The last key at or before argument and the key after it (the same key at the end).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetKeyPair(float argument, out CurveKey firstKey, out int firstKeyIndex, out CurveKey secondKey, out int secondKeyIndex)
        {
            firstKeyIndex = 0;
            while (firstKeyIndex + 1 < keys.Count && keys[firstKeyIndex + 1].Value.X <= argument)
                firstKeyIndex++;
            secondKeyIndex = System.Math.Min(firstKeyIndex + 1, keys.Count - 1);
            firstKey = keys[firstKeyIndex];
            secondKey = keys[secondKeyIndex];
        }

        public CurveWrapMode BeforeWrapMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                beforeWrapMode = value;
                OnChanged();
            }
        }

        public CurveWrapMode AfterWrapMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                afterWrapMode = value;
                OnChanged();
            }
        }

        public event EventHandler Changed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                changed += value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                changed -= value;
            }
        }

        public event ItemEventHandler<CurveKey> KeyAdded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                keyAdded += value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                keyAdded -= value;
            }
        }

        public event ItemEventHandler<CurveKey> KeyRemoved
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                keyRemoved += value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                keyRemoved -= value;
            }
        }

        public event ValueChangedEventHandler<CurveKey> KeyChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                keyChanged += value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                keyChanged -= value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<CurveKey> GetEnumerator()
        {
            return keys.GetEnumerator();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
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
                return keys.Count == 0;
            }
        }
    }

    public class CurveKey
    {
        /// <summary>
        /// X is the argument (the time), Y the value there.
        /// </summary>
        public Vector2 Value;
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

        /// <summary>
        /// The value between the two keys, by the first key's interpolation: Constant holds it,
        /// Linear goes straight, Cubic eases in and out. No key gives 0.
        /// </summary>
        public float EvaluatedValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                if (Key1 == null)
                    return 0f;
                float from = Key1.Value.Y, to = Key2.Value.Y;
                switch (Key1.Interpolation)
                {
                    case CurveInterpolation.Constant:
                        return Factor < 1f ? from : to;
                    case CurveInterpolation.Linear:
                        return from + (to - from) * Factor;
                    default:
                        return from + (to - from) * Factor * Factor * (3f - 2f * Factor);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CurveCursor()
        {
        }
    }
}
