/*
 * Holds one ThaiBuddhistCalendar and one UmAlQuraCalendar in public static fields, built once by
 * the static constructor before the class is first used, and shared by every caller.
 */
using System.Runtime.CompilerServices;
using CultureInfo = System.Globalization.CultureInfo;

namespace Ixtarex.Engine
{
    public static class Calendars
    {
        public static System.Globalization.ThaiBuddhistCalendar ThaiBuddhistCalendar;
        public static System.Globalization.UmAlQuraCalendar UmAlQuraCalendar;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Calendars()
        {
            ThaiBuddhistCalendar = new System.Globalization.ThaiBuddhistCalendar();
            UmAlQuraCalendar = new System.Globalization.UmAlQuraCalendar();
        }
    }
}
