using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The transform of a game object, read from and written to the object itself: its world
    /// position and rotation (GameObject.Transform) or its local ones (GameObject.TransformLocal),
    /// with its scale.
    /// </summary>
    public sealed class GameObjectTransform
    {
        readonly GameObject gameObject;
        readonly bool local;

        internal GameObjectTransform(GameObject gameObject, bool local)
        {
            this.gameObject = gameObject;
            this.local = local;
        }

        /// <summary>
        /// Where the object is.
        /// </summary>
        public Vector3 Translation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return local ? gameObject.LocalPosition : gameObject.WorldPosition; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (local)
                    gameObject.LocalPosition = value;
                else
                    gameObject.WorldPosition = value;
            }
        }

        /// <summary>
        /// Where the object is (Translation).
        /// </summary>
        public Vector3 Position
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Translation; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Translation = value; }
        }

        /// <summary>
        /// How the object is turned.
        /// </summary>
        public Quaternion Rotation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return local ? gameObject.LocalRotation : gameObject.WorldRotation; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (local)
                    gameObject.LocalRotation = value;
                else
                    gameObject.WorldRotation = value;
            }
        }

        /// <summary>
        /// The object's scale.
        /// </summary>
        public Vector3 Scale
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return gameObject.LocalScale; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { gameObject.LocalScale = value; }
        }

        /// <summary>
        /// The object's up direction: Up turned by its rotation.
        /// </summary>
        public Vector3 Up
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Rotation * Vector3.Up; }
        }

        /// <summary>
        /// Places the object: its translation, rotation and scale at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Set(Vector3 translation, Quaternion rotation, Vector3 scale)
        {
            Translation = translation;
            Rotation = rotation;
            Scale = scale;
        }
    }
}
