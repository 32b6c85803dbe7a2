using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Bakes the (type, level, token) of a member that a fast-access class does not set itself into
    /// one token that FastAccessBridge hands on to the next class up the chain with its own
    /// IFastAccess.SetFastValue. Level 0 is the instance's own class, each class that sets fast
    /// values itself is one level.
    /// </summary>
    public class FastAccessBaker
    {
        static readonly FastAccessBaker instance = new FastAccessBaker();

        readonly List<FastAccessTarget> targets = new List<FastAccessTarget>();

        public static FastAccessBaker Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The baked token of (typeName, level, token): the same key gives the same token.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetToken(string typeName, int level, int token)
        {
            lock (targets)
            {
                int baked = targets.FindIndex(t => t.TypeName == typeName && t.Level == level && t.Token == token);
                if (baked >= 0)
                    return baked;

                Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null);
                targets.Add(new FastAccessTarget(typeName, level, token, SetterAbove(type, level)));
                return targets.Count - 1;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal FastAccessTarget Target(int baked)
        {
            lock (targets)
                return targets[baked];
        }

        /// <summary>
        /// The IFastAccess.SetFastValue of the class one level above the given level, null when no
        /// class above sets fast values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static MethodInfo SetterAbove(Type type, int level)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            int found = -1;

            for (; type != null; type = type.BaseType)
            {
                MethodInfo setter = type.GetMethods(flags).FirstOrDefault(m => m.Name.EndsWith("SetFastValue") && m.GetParameters().Length == 3 && type.GetInterfaces().Contains(typeof(IFastAccess)));
                if (setter != null && ++found == level + 1)
                    return setter;
            }

            return null;
        }

        internal class FastAccessTarget
        {
            public readonly string TypeName;
            public readonly int Level;
            public readonly int Token;
            public readonly MethodInfo Setter;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public FastAccessTarget(string typeName, int level, int token, MethodInfo setter)
            {
                TypeName = typeName;
                Level = level;
                Token = token;
                Setter = setter;
            }
        }
    }
}
