/*
 * Adds two extension methods to IMaterialParameter, letting callers pass either an arbitrary
 * object or a string to a parameter with method-call syntax.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine {
    public static class IMaterialParameterExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetValueObject (this IMaterialParameter parameter, object value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetTexture (this IMaterialParameter parameter, string value)
        {
        }
    }
}
