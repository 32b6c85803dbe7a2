using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A game object's transform (GameObject is not partial, so its transform members are
    /// written here).
    /// </summary>
    public static class GameObjectTransformMembers
    {
        extension(GameObject gameObject)
        {
            /// <summary>
            /// The object's world transform, read from and written to the object; setting it
            /// places the object as the given transform says.
            /// </summary>
            public GameObjectTransform Transform
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return new GameObjectTransform(gameObject, false); }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set { new GameObjectTransform(gameObject, false).Set(value.Translation, value.Rotation, value.Scale); }
            }

            /// <summary>
            /// Where the object is in the world (its WorldPosition).
            /// </summary>
            public Vector3 Position
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return gameObject.WorldPosition; }
            }

            /// <summary>
            /// The object's transform relative to its parent, read from and written to the object.
            /// </summary>
            public GameObjectTransform TransformLocal
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return new GameObjectTransform(gameObject, true); }
            }

            /// <summary>
            /// Brings the object's world transform up to date at once, as after a change of its
            /// transform (GameObject.UpdateWorldTransform).
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void ForceTransformChanged()
            {
                gameObject.UpdateWorldTransform();
            }
        }
    }
}
