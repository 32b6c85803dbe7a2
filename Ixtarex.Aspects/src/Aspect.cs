/*
 * Declares Aspect. Its two static InvokeIntercept overloads and its constructor have empty bodies,
 * and NoInlining keeps the JIT from inlining any of them.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Aspects
{
    public class Aspect
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InvokeIntercept(MethodContext context)
        {
        }

        /// <summary>
        /// Takes no context and, like the overload above, returns at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InvokeIntercept()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Aspect()
        {
        }
    }
}
