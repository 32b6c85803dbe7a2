using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Utilities
{
    /// <summary>
    /// A delegate taken apart into its subscribers, so that each can be called on its own.
    /// </summary>
    public static class FastDelegateExtensions
    {
        /// <summary>
        /// The delegate's subscribers, in the order the delegate calls them; each entry's Target is
        /// one subscriber, a delegate of the same type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Entry> GetList(this Delegate fastDelegate)
        {
            var list = new List<Entry>();
            if (fastDelegate != null)
            {
                foreach (Delegate subscriber in fastDelegate.GetInvocationList())
                    list.Add(new Entry(subscriber));
            }
            return list;
        }

        /// <summary>
        /// One subscriber of a delegate (GetList).
        /// </summary>
        public struct Entry
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public Entry(Delegate target)
            {
                Target = target;
            }

            public Delegate Target { get; }
        }
    }
}
