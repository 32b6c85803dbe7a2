using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Public but hidden from editor completion lists; it names a member by its type name and
    /// member name strings.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public struct FastTokenKey
    {
        public string TypeName;
        public string MemberName;
        public int Token;
        public int Level;

        /// <summary>
        /// Compares keys field by field, for the fast access maps.
        /// </summary>
        public static readonly FastTokenKeyComparer Comparer = new FastTokenKeyComparer();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastTokenKey(string typeName, string memberName)
        {
            TypeName = typeName;
            MemberName = memberName;
        }

        /// <summary>
        /// Names a member by its name alone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastTokenKey(string memberName)
            : this(null, memberName)
        {
        }

        /// <summary>
        /// Names a type itself, by its name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastTokenKey(System.Type type)
            : this(type.Name)
        {
        }

        /// <summary>
        /// Names a member of the given kind by its name; a name is unique among a type's members,
        /// so the kind only tells the reader what is named.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastTokenKey(FastTokenKeyType type, string memberName)
            : this(null, memberName)
        {
        }

        /// <summary>
        /// Names a member by its name and the class level that declares it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastTokenKey(string memberName, int level)
            : this(null, memberName)
        {
            Level = level;
        }

        /// <summary>
        /// Names a member by its token and its decorated name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastTokenKey(int token, string memberName)
            : this(null, memberName)
        {
            Token = token;
        }

        /// <summary>
        /// Names a member by its token and the class level that declares it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastTokenKey(int token, int level)
            : this(null, null)
        {
            Token = token;
            Level = level;
        }

        /// <summary>
        /// Names a member by its token and the types it is given, their names joined by commas.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastTokenKey(int token, System.Type[] types)
            : this(token, string.Join(",", System.Array.ConvertAll(types, type => type.Name)))
        {
        }
    }
}
