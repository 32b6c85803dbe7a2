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

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastTokenKey(string typeName, string memberName)
        {
            TypeName = typeName;
            MemberName = memberName;
        }
    }
}
