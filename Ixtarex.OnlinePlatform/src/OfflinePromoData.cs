/*
 * Immutable pair of a promotion end time and its description. The constructor stores both
 * arguments as given, with no checks, and no member changes them afterwards.
 */
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.OnlinePlatform
{
    [ObfuscationUntouchable]
    public class OfflinePromoData
    {
        public DateTime EndTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OfflinePromoData(DateTime endTime, string description)
        {
            EndTime = endTime;
            Description = description;
        }
    }
}
