using System.Runtime.CompilerServices;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// The fallback of a fast-access class's SetFastValue for a token it does not set itself: the
    /// token goes on to the class above it (through FastAccessBaker and FastAccessBridge).
    /// </summary>
    public static class GenericFastAccess
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetFastValue(IFastAccess instance, int token, int level, object value)
        {
            FastAccessBridge.SetFastValue(instance, FastAccessBaker.Instance.GetToken(instance.GetType().FullName, level, token), value);
        }
    }
}
