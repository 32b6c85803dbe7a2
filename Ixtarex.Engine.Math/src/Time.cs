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

        /// <summary>
        /// The seconds of one frame at the game's rate of 60 frames a second (a delay given in frames).
        /// </summary>
        public const float DELTA_TIME = 1f / 60f;

        private readonly float seconds;

        /// <summary>
        /// When a countdown over this span was started: the Stopwatch timestamp it ends at (0: none).
        /// </summary>
        private long countdownEnd;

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

        /// <summary>
        /// The span in milliseconds: 1.5 s gives 1500.
        /// </summary>
        public double Milliseconds
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return seconds * 1000.0; }
        }

        /// <summary>
        /// The span as a frame's delta, in seconds.
        /// </summary>
        public float DeltaTime
        {
            get { return seconds; }
        }

        /// <summary>
        /// Starts counting this span down from now (again, if it already was).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Countdown()
        {
            CurrentMilliSeconds = seconds * 1000f;
        }

        /// <summary>
        /// True from Countdown until the span has run out.
        /// </summary>
        public bool IsCountingDown
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return countdownEnd != 0 && System.Diagnostics.Stopwatch.GetTimestamp() < countdownEnd; }
        }

        /// <summary>
        /// The milliseconds left of the countdown (0 when none runs); setting it restarts the
        /// countdown with that much left.
        /// </summary>
        public float CurrentMilliSeconds
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return IsCountingDown ? (countdownEnd - System.Diagnostics.Stopwatch.GetTimestamp()) * 1000f / System.Diagnostics.Stopwatch.Frequency : 0f; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { countdownEnd = System.Diagnostics.Stopwatch.GetTimestamp() + (long)(value / 1000f * System.Diagnostics.Stopwatch.Frequency); }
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
        public static bool operator ==(Time left, Time right)
        {
            return left.Equals(right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator !=(Time left, Time right)
        {
            return !left.Equals(right);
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
