/*
 * Holds one limit of a point-cut action as a maximum count and a time interval, read from the
 * "Max" and "Interval" keys of a JSON object. A null object, including a non-object array element
 * that PointCutAction casts to null, yields Max 0 and a zero Interval.
 */
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.OnlinePlatform
{
    [ObfuscationUntouchable]
    public partial class PointCutLimit
    {
        public int Max
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public TimeSpan Interval
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PointCutLimit()
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PointCutLimit(JObject jsonLimit)
        {
            Clear();
            if (jsonLimit != null)
            {
                Max = jsonLimit.GetAsOrDefault<int>("Max");
                // The generic type is inferred as TimeSpan from the zero-length default passed in.
                Interval = jsonLimit.GetAsOrDefault("Interval", new TimeSpan(0));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Clear()
        {
            Max = 0;
            Interval = new TimeSpan(0);
        }
    }
}
