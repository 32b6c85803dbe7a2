/*
 * Marks types and members for serialization. SerializeAttribute derives from
 * SerializeIgnoreAttribute, so a lookup for the ignore attribute also finds it; PropertyReference
 * tells the two apart with an is-check. Ignore can be set only by subclasses, and neither class
 * here sets it.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
    // WARNING: do the modification carefully

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Property | AttributeTargets.Field)]
    public class SerializeAttribute : SerializeIgnoreAttribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SerializeAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Property | AttributeTargets.Field)]
    public class SerializeIgnoreAttribute : Attribute
    {
        private bool _ignore;
        public bool Ignore { [MethodImpl(MethodImplOptions.NoInlining)]
            get => _ignore; [MethodImpl(MethodImplOptions.NoInlining)]
            protected set => _ignore = value; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SerializeIgnoreAttribute()
        {
        }
    }
}
