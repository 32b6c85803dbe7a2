using System.Runtime.CompilerServices;

namespace Game
{
    /// <summary>
    /// The game's shared helpers for the parameter strings it sends to its server.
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
    }
}
