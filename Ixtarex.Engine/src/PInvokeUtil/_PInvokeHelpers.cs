using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Ixtarex.Engine.PInvokeUtil
{
    /// <summary>
    /// Helpers of the native wrappers: calls that must run on the main thread, and the UTF-8 strings
    /// native code gives.
    /// </summary>
    public static class _PInvokeHelpers
    {
        /// <summary>
        /// Runs the work of the native wrapper target on the main thread: at once when called there
        /// (or before the application runs), else at the main thread's next turn.
        /// </summary>
        public static void InvokeOnMainThread(object target, Action work)
        {
            var application = GameApplication.Instance;
            if (application == null || application.GameApplicationThread == null || application.GameApplicationThread == Thread.CurrentThread)
                work();
            else
                MainThread.Instance.Invoke(work);
        }

        /// <summary>
        /// The UTF-8 string native code gives; null for a null pointer.
        /// </summary>
        public static string PtrToStringUTF8(IntPtr ptr)
        {
            return Marshal.PtrToStringUTF8(ptr);
        }

        /// <summary>
        /// The UTF-8 bytes of a string, as native code reads them; null for a null string.
        /// </summary>
        public static byte[] StringToUTF8(string str)
        {
            return str == null ? null : System.Text.Encoding.UTF8.GetBytes(str);
        }
    }
}
