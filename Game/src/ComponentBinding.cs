using System;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Binds a component type to its cached index: each type gets the next index at its first
    /// binding and keeps it.
    /// </summary>
    internal class ComponentBinding
    {
        private static readonly Dictionary<Type, int> indices = new Dictionary<Type, int>();

        /// <summary>
        /// The type's index.
        /// </summary>
        public readonly int fastGetCachedIndex;

        public ComponentBinding(Type componentType)
        {
            lock (indices)
            {
                if (!indices.TryGetValue(componentType, out fastGetCachedIndex))
                {
                    fastGetCachedIndex = indices.Count;
                    indices[componentType] = fastGetCachedIndex;
                }
            }
        }
    }
}
