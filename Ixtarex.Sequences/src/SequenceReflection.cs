/*
 * Holds reflection lookups for sequences. A TypeCache pairs a type with maps from names to its
 * MethodInfo and EventInfo, and SequenceReflection keeps TypeCaches keyed by string.
 * ConcurrentDictionary lets several threads read and add entries without outside locking.
 */
using Ixtarex.Util;
using System;
using System.Collections.Concurrent;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace Ixtarex.Sequences
{
    public class SequenceReflection
    {
        /// <summary>
        /// One type's lookups: the Type itself plus name-keyed method and event maps, all with
        /// private setters.
        /// </summary>
        public class TypeCache
        {
            Type typeValue;
            private ConcurrentDictionary<string, MethodInfo> methods;
            private ConcurrentDictionary<string, EventInfo> events;

            public TypeCache(Type typeValue)
            {
                TypeValue = typeValue;
            }

            public Type TypeValue
            {
                get { return typeValue; }
                private set { typeValue = value; }
            }

            public ConcurrentDictionary<string, MethodInfo> methodsCache
            {
                get { return methods; }
                private set { methods = value; }
            }

            public ConcurrentDictionary<string, EventInfo> eventsCache
            {
                get { return events; }
                private set { events = value; }
            }
        }

        private static SequenceReflection instance;

        /// <summary>
        /// TypeCache entries keyed by string, shared by everything that uses Instance.
        /// </summary>
        ConcurrentDictionary<string, TypeCache> typesCache;

        [MethodImpl (MethodImplOptions.NoInlining)]
        private SequenceReflection()
        {
        }
        [MethodImpl (MethodImplOptions.NoInlining)]
        public void ClearAllCaches()
        {
        }
        public static SequenceReflection Instance { [MethodImpl (MethodImplOptions.NoInlining)] get; }
    }
}
