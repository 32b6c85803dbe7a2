using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The engine's log under a category: NativeLog.Debug("IapStore", text) logs text at the debug
    /// level under IapStore, as Log.Debug does.
    /// </summary>
    public static class NativeLog
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Debug(string category, string message)
        {
            Ixtarex.Log.Debug(message, category);
        }
    }
}
