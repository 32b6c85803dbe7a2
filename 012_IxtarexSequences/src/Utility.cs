using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Type and member lookups by name for the blocks.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// The type of that full name among the loaded assemblies, null when none has it.
        /// </summary>
        public static Type FindType(string className)
        {
            if (string.IsNullOrEmpty(className))
                return null;
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className, false)).FirstOrDefault(t => t != null);
        }

        /// <summary>
        /// The fields and properties (as <paramref name="memberTypes"/> asks) of the named class.
        /// </summary>
        public static IEnumerable<FieldOrPropertyInfo> FindMember(string className, MemberTypes memberTypes)
        {
            Type type = FindType(className);
            if (type == null)
                return Enumerable.Empty<FieldOrPropertyInfo>();
            return type.GetAllFieldsOrProperties().Where(m => (m.IsField && (memberTypes & MemberTypes.Field) != 0) || (m.IsProperty && (memberTypes & MemberTypes.Property) != 0));
        }

        /// <summary>
        /// The text without <paramref name="start"/> at its beginning ("$Idle" gives "Idle");
        /// other texts as they are.
        /// </summary>
        public static string RemoveFromStart(this string text, string start)
        {
            return text != null && text.StartsWith(start) ? text.Substring(start.Length) : text;
        }

        /// <summary>
        /// A new list: the items, then <paramref name="item"/> (a null list counts as empty).
        /// </summary>
        public static List<T> CloneList<T>(this IEnumerable<T> list, T item)
        {
            List<T> clone = list != null ? new List<T>(list) : new List<T>();
            clone.Add(item);
            return clone;
        }

        /// <summary>
        /// The value, or <paramref name="fallback"/> when it is null.
        /// </summary>
        public static object Coalesce(object value, object fallback)
        {
            return value ?? fallback;
        }
    }
}
