using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Allowed once per class or struct and, by AttributeUsage defaults, inherited by derived
    /// classes. On a property or field it names the member reached through fast access; on a
    /// method, accessor or constructor, Name (or Token) is the name it is registered under.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = true)]
    public class FastAccessAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastAccessAttribute()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastAccessAttribute(string memberName)
        {
            MemberName = memberName;
        }

        /// <summary>
        /// The name of the member the attribute marks (null on a class or struct).
        /// </summary>
        public string MemberName { get; private set; }

        /// <summary>
        /// The name the marked member is registered under, in place of its own name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The token string the marked member is registered under.
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// A filter entry's check: a named filter token or a raw token number.
        /// </summary>
        public object token { get; set; }

        /// <summary>
        /// A filter entry's level.
        /// </summary>
        public object level { get; set; }

        /// <summary>
        /// A filter entry's reason.
        /// </summary>
        public object reason { get; set; }

        /// <summary>
        /// What a filter entry does when its check fails.
        /// </summary>
        public object action { get; set; }

        /// <summary>
        /// The value a filter entry's action puts in place.
        /// </summary>
        public object alternative { get; set; }

        /// <summary>
        /// The name of the function a filter entry's action calls.
        /// </summary>
        public string fallback { get; set; }
    }
}
