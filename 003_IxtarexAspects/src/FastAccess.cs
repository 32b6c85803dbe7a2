using System;
using System.Collections.Concurrent;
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
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static FastAccess()
        {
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
        }
    }
}
