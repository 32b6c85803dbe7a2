using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ixtarex.Aspects
{
    public static partial class FastAccess
    {
        /// <summary>
        /// The member of the type that the __FastAccessMap of the type (or of a base) gives the token,
        /// to be written on an instance of the type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FastMember GetFastMember(this Type type, int token)
        {
            foreach (var member in MappedMembers(type, token))
                return new FastMember(member, token);

            return new FastMember(null, token);
        }

        /// <summary>
        /// The members that the __FastAccessMap of the type, then of each base, gives the token, in
        /// that order.
        /// </summary>
        private static IEnumerable<MemberInfo> MappedMembers(Type type, int token)
        {
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

            for (var mapType = type; mapType != null; mapType = mapType.BaseType)
            {
                var map = mapType.GetField("__FastAccessMap", flags)?.GetValue(null) as IDictionary<FastTokenKey, int>;
                if (map == null)
                    continue;

                foreach (var pair in map)
                {
                    if (pair.Value != token)
                        continue;
                    var members = mapType.GetMember(pair.Key.MemberName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (members.Length > 0)
                        yield return members[0];
                }
            }
        }
    }

    /// <summary>
    /// A member of a fast-access type, found by its token (FastAccess.GetFastMember).
    /// </summary>
    public class FastMember
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastMember(MemberInfo member, int token)
        {
            Member = member;
            Token = token;
        }

        /// <summary>
        /// The property or field the token names; null when no map of the type names it.
        /// </summary>
        public MemberInfo Member { get; private set; }

        public int Token { get; private set; }

        /// <summary>
        /// Sets the member on the instance; a token that no map of its type names goes on to the
        /// class above (GenericFastAccess), as FastAccess.SetValue hands it on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(object instance, object value)
        {
            if (Member is PropertyInfo property && property.CanWrite)
                property.SetValue(instance, value);
            else if (Member is FieldInfo field)
                field.SetValue(instance, value);
            else
                GenericFastAccess.SetFastValue((IFastAccess)instance, Token, 0, value);
        }
    }
}
