/*
 * Declares MethodContext, an empty class with no state, which Aspect.InvokeIntercept takes.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Aspects
{
    public class MethodContext
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MethodContext()
        {
        }
    }
}
