using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Debug breaks: a value that should not be stops a debugger where it is seen and is logged as
    /// an error; without a debugger the program goes on.
    /// </summary>
    public static class Break
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void IfNull(object value, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            IfFalse(value != null, file, member, line);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void IfFalse(bool condition, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            if (condition)
                return;
            Log.Error("Break", file: file, member: member, line: line);
            if (Debugger.IsAttached)
                Debugger.Break();
        }
    }
}
