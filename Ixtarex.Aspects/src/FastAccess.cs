using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ixtarex.Aspects
{
    public static partial class FastAccess
    {
        /// <summary>
        /// Concurrent maps so several threads can look up and add entries without outside locking.
        /// </summary>
        static ConcurrentDictionary<Type, MethodInfo> getFastTokenMethods;
        /// <summary>
        /// The key struct declares IEquatable, so dictionary lookups can compare keys without
        /// boxing them.
        /// </summary>
        static ConcurrentDictionary<TypeMemberInfo, int> fastTokens;

        /// <summary>
        /// Extension overload that lets callers pass a token and value without a level argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetFastValue(this IFastAccess fastAccess, int token, object value)
        {
            fastAccess.SetFastValue(token, 0, value);
        }

        /// <summary>
        /// Sets a member by its token, as PropertyReference does for fast-access instances.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetFast(this IFastAccess fastAccess, int token, object value)
        {
            fastAccess.SetFastValue(token, value);
        }

        /// <summary>
        /// The argument at the given place of a fast method call, whose value holds the call's
        /// arguments in order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetArgAt(this object args, int index)
        {
            return ((object[])args)[index];
        }

        /// <summary>
        /// Reports a token that names no member of the fast-access instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void MemberAccessError(this IFastAccess fastAccess, int token)
        {
            throw new FastAccessException(token);
        }

        /// <summary>
        /// The token of a member of a fast-access type, read from the static __FastAccessMap of the
        /// type or of one of its bases (built first through InitFastAccess where the type builds it
        /// lazily); 0 when no map names the member.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetFastTokenFor(Type type, string memberName)
        {
            var members = type.GetMember(memberName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (members.Length == 0)
                return 0;

            return fastTokens.GetOrAdd(new TypeMemberInfo(type, members[0]), FindFastToken);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static int FindFastToken(TypeMemberInfo key)
        {
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

            for (var type = key.Type; type != null; type = type.BaseType)
            {
                var mapField = type.GetField("__FastAccessMap", flags);
                if (mapField == null)
                    continue;

                if (mapField.GetValue(null) == null)
                    getFastTokenMethods.GetOrAdd(type, t => t.GetMethod("InitFastAccess", flags, null, Type.EmptyTypes, null))?.Invoke(null, null);

                var map = mapField.GetValue(null) as IDictionary<FastTokenKey, int>;
                if (map == null)
                    continue;

                foreach (var pair in map)
                {
                    if (pair.Key.MemberName == key.MemberInfo.Name)
                        return pair.Value;
                }
            }

            return 0;
        }

        /// <summary>
        /// The value of the member that the __FastAccessMap of the instance's type (or of a base) gives
        /// the token; null when no map names it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetFastValueFromMap(IFastAccess instance, int token)
        {
            foreach (var member in MappedMembers(instance.GetType(), token))
            {
                if (member is PropertyInfo property && property.CanRead)
                    return property.GetValue(instance);
                if (member is FieldInfo field)
                    return field.GetValue(instance);
            }

            return null;
        }

        /// <summary>
        /// Sets the member that the map gives the token (the instance's own __FastAccessMap); a
        /// token the map does not name goes on to the class above (GenericFastAccess).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetValue(IFastAccess instance, int token, int level, object value, IDictionary<FastTokenKey, int> map)
        {
            if (map != null)
            {
                foreach (var pair in map)
                {
                    if (pair.Value != token)
                        continue;
                    var members = instance.GetType().GetMember(pair.Key.MemberName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (members.Length > 0 && members[0] is PropertyInfo property && property.CanWrite)
                    {
                        property.SetValue(instance, value);
                        return;
                    }
                    if (members.Length > 0 && members[0] is FieldInfo field)
                    {
                        field.SetValue(instance, value);
                        return;
                    }
                }
            }
            GenericFastAccess.SetFastValue(instance, token, level, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static FastAccess()
        {
            getFastTokenMethods = new ConcurrentDictionary<Type, MethodInfo>();
            fastTokens = new ConcurrentDictionary<TypeMemberInfo, int>();
        }

        partial struct TypeMemberInfo : IEquatable<TypeMemberInfo>
        {
            Type type;
            MemberInfo memberInfo;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public TypeMemberInfo(Type type, MemberInfo memberInfo)
            {
                this.type = type;
                this.memberInfo = memberInfo;
            }

            /// <summary>
            /// Public read only; the value is fixed when the constructor runs.
            /// </summary>
            public Type Type
            {
                get { return type; }
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set { }
            }

            public MemberInfo MemberInfo
            {
                get { return memberInfo; }
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set { }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool Equals(TypeMemberInfo other)
            {
                return type == other.type && Equals(memberInfo, other.memberInfo);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override bool Equals(object obj)
            {
                return obj is TypeMemberInfo && Equals((TypeMemberInfo)obj);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override int GetHashCode()
            {
                return ((type?.GetHashCode() ?? 0) * 397) ^ (memberInfo?.GetHashCode() ?? 0);
            }
        }
    }
}
