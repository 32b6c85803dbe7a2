using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The first component of a type on an object or its subtree (GameObject is not partial, so the
    /// member stands beside it).
    /// </summary>
    public static class GameObjectComponentInChildren
    {
        extension(GameObject gameObject)
        {
            /// <summary>
            /// The first T of the object or, when it has none, of its subtree, as
            /// GetComponentsInChildren finds them; objects that are not active are passed over
            /// unless includeInactive. Null when none has one.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public T GetComponentInChildren<T>(bool includeInactive) where T : class
            {
                return gameObject.GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
            }
        }
    }
}
