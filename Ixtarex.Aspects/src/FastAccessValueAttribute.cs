using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Gives the fast-access token of a member: the value its type's __FastAccessMap holds for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class FastAccessValueAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastAccessValueAttribute(int token)
        {
            Token = token;
        }

        /// <summary>
        /// The token of the member.
        /// </summary>
        public int Token { get; private set; }
    }
}
