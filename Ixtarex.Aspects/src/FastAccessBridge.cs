using System.Runtime.CompilerServices;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Sets a member that a fast-access class does not set itself through the class above it, by a
    /// token baked by FastAccessBaker; a member no class above sets is left as it is.
    /// </summary>
    public static class FastAccessBridge
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetFastValue(IFastAccess instance, int bakedToken, object value)
        {
            var target = FastAccessBaker.Instance.Target(bakedToken);
            target.Setter?.Invoke(instance, new object[] { target.Token, target.Level + 1, value });
        }
    }
}
