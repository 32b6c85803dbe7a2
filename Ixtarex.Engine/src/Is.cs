using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Assertions of the engine: a check that fails goes to Log.Assert with its text.
    /// </summary>
    public static class Is
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Assert(bool condition, string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Log.Assert(condition, text, file, member, line);
        }

        /// <summary>
        /// The reference named name must not be null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AssertNonNullRef(object value, string name, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Log.Assert(value != null, name, file, member, line);
        }
    }
}
