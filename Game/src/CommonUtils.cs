using System.Runtime.CompilerServices;

namespace Game
{
    /// <summary>
    /// The game's shared helpers for the parameter strings it sends to its server and the times it shows.
    /// </summary>
    public static class CommonUtils
    {
        /// <summary>
        /// The ids as one ';'-separated piece of a comma-separated command parameter string (the form
        /// LevelArguments.toString writes a team's unique ids in).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ConvertIntArrayToStr(int[] values)
        {
            return string.Join(";", values);
        }

        /// <summary>
        /// A time span as its largest units: days and hours, else hours and minutes, else minutes and
        /// seconds (e.g. "2d 5h", "3h 10m", "4m 30s").
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FormatTimeSimple(System.TimeSpan time)
        {
            if (time.Days > 0)
                return time.Days + "d " + time.Hours + "h";
            if (time.Hours > 0)
                return time.Hours + "h " + time.Minutes + "m";
            return time.Minutes + "m " + time.Seconds + "s";
        }
    }
}
