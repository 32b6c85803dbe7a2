using System.Collections.Generic;
using System.ComponentModel;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Compares fast access keys field by field (type name, member name, token, level), for the
    /// generated fast access maps.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FastTokenKeyComparer : IEqualityComparer<FastTokenKey>
    {
        public bool Equals(FastTokenKey x, FastTokenKey y)
        {
            return x.TypeName == y.TypeName && x.MemberName == y.MemberName && x.Token == y.Token && x.Level == y.Level;
        }

        public int GetHashCode(FastTokenKey key)
        {
            return ((key.TypeName == null ? 0 : key.TypeName.GetHashCode()) * 31 + (key.MemberName == null ? 0 : key.MemberName.GetHashCode())) * 31 + key.Token * 7 + key.Level;
        }
    }
}
