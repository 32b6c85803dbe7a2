using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A game object's root (GameObject is not partial, so the member is written here).
    /// </summary>
    public static class GameObjectGetRoot
    {
        extension(GameObject gameObject)
        {
            /// <summary>
            /// The object's topmost ancestor below the world's or a scene's root (Root()).
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public GameObject GetRoot()
            {
                return gameObject.Root();
            }
        }
    }
}
