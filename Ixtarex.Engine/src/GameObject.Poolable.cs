using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// What the world's pool switches off into its recycle bin and on again
    /// (World.SetPoolableState): an object or a component; both convert to it.
    /// </summary>
    public interface TComponent
    {
        /// <summary>
        /// Where it stands in the tree at the call; it changes when it moves.
        /// </summary>
        PoolablePath Stack { get; }

        bool Enabled { get; set; }

        string Name { get; }

        /// <summary>
        /// The components it holds (none for a component).
        /// </summary>
        IEnumerable<Component> Components { get; }

        /// <summary>
        /// The instance of the pool that made it; null when no pool made it.
        /// </summary>
        PooledInstance MyPooledInstance { get; }

        InternalBaseObject.PoolableActiveState PoolableState { get; set; }

        PoolablePath Path { get; }

        PoolableCreationFlags CreateFlags { get; }

        /// <summary>
        /// Called once it is enabled again out of the pool, after everything under it is.
        /// </summary>
        void OnEnable();
    }

    /// <summary>
    /// The tree side of what the pool switches: its components, its children and its native
    /// object; both an object and a component convert to it.
    /// </summary>
    public interface TVObject
    {
        IEnumerable<Component> Components { get; }

        IEnumerable<GameObject> Children { get; }

        INativeReference ToNativeObject();
    }

    /// <summary>
    /// The states of a poolable object.
    /// </summary>
    public static class InternalBaseObject
    {
        public enum PoolableActiveState
        {
            /// <summary>In use in the world.</summary>
            Active,
            /// <summary>Switched off, back in its pool's recycle bin.</summary>
            RecycleBin,
        }
    }

    /// <summary>
    /// A path of the tree as the pool logs it.
    /// </summary>
    public struct PoolablePath
    {
        public PoolablePath(string path)
        {
            String = path;
        }

        public string String { get; private set; }

        public override string ToString()
        {
            return String;
        }
    }

    /// <summary>
    /// One instance that a pool made: the pool and the object.
    /// </summary>
    public class PooledInstance
    {
        public PooledInstance(GameObjectPool pool, GameObject gameObject)
        {
            Pool = pool;
            GameObject = gameObject;
        }

        public GameObjectPool Pool { get; private set; }

        public GameObject GameObject { get; private set; }
    }

    /// <summary>
    /// The world's record of the pooled instances switched off: each pool's recycle bin, kept by
    /// the pool's handle in the world.
    /// </summary>
    public class PooledInstances
    {
        private readonly Dictionary<IDisposable, HashSet<PooledInstance>> recycleBins = new Dictionary<IDisposable, HashSet<PooledInstance>>();

        /// <summary>
        /// The instance goes into the recycle bin of its pool (whose handle the selector gives);
        /// nothing happens for an object no pool made.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MoveToRecycleBin(Func<GameObjectPool, IDisposable> handleOf, PooledInstance instance)
        {
            if (instance == null)
                return;
            IDisposable handle = handleOf(instance.Pool);
            HashSet<PooledInstance> bin;
            if (!recycleBins.TryGetValue(handle, out bin))
                recycleBins[handle] = bin = new HashSet<PooledInstance>();
            bin.Add(instance);
        }
    }

    /// <summary>
    /// The assertions already reported about an object, each reported once until the object is
    /// used again (Clear).
    /// </summary>
    public static class Assertion
    {
        private static readonly ConditionalWeakTable<object, HashSet<string>> reported = new ConditionalWeakTable<object, HashSet<string>>();

        /// <summary>
        /// The object's assertions are reported again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Clear(object target)
        {
            reported.Remove(target);
        }
    }
}
