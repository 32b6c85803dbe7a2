using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Builds the token maps of the fast-access classes.
    /// </summary>
    public static class IFastAccessUtils
    {
        /// <summary>
        /// The token map of the type: each of its own members that carries a FastAccessValue token,
        /// keyed by that token at level 0 (the type's own class) and giving the token; setters
        /// gets the property setter under the same key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<FastTokenKey, int> InitTokenMap(Type type, out Dictionary<FastTokenKey, MethodInfo> setters)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            var map = new Dictionary<FastTokenKey, int>();
            setters = new Dictionary<FastTokenKey, MethodInfo>();

            foreach (MemberInfo member in type.GetMembers(flags))
            {
                var value = member.GetCustomAttribute<FastAccessValueAttribute>();
                if (value == null)
                    continue;

                var key = new FastTokenKey(value.Token, 0);
                map[key] = value.Token;
                if (member is PropertyInfo property && property.SetMethod != null)
                    setters[key] = property.SetMethod;
            }

            return map;
        }
    }
}
