using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A span of engine time in seconds: frame deltas, durations and delays set from templates.
    /// A float converts to it and it converts back to a float, so it reads and compares like one.
    /// </summary>
    public struct Time : IEquatable<Time>
    {
        public static readonly Time Zero = new Time(0f);

        private readonly float seconds;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Time(float seconds)
        {
            this.seconds = seconds;
        }

        public float Seconds
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return seconds; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator Time(float seconds)
        {
            return new Time(seconds);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator float(Time time)
        {
            return time.seconds;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(Time other)
        {
            return seconds.Equals(other.seconds);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            return obj is Time && Equals((Time)obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            return seconds.GetHashCode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return seconds.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
