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
        /// True when <paramref name="type"/> implements <paramref name="interfaceType"/>; a
        /// generic interface counts with any type arguments.
        /// </summary>
        public static bool ClassImplementsInterface(Type type, Type interfaceType)
        {
            if (type == null)
                return false;
            if (interfaceType.IsAssignableFrom(type))
                return true;
            Type definition = interfaceType.IsGenericType ? interfaceType.GetGenericTypeDefinition() : interfaceType;
            return type.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == definition);
        }

        /// <summary>
        /// The arguments as an array, as reflection invokes take them.
        /// </summary>
        public static object[] Array(params object[] items)
        {
            return items;
        }

        /// <summary>
        /// The items one a line, each after its position: "0: a\n1: b".
        /// </summary>
        public static string OrderedString<T>(this IEnumerable<T> items)
        {
            return string.Join("\n", items.Select((item, index) => index + ": " + item));
        }

        /// <summary>
        /// The ports, then one port for each named value (holding it).
        /// </summary>
        public static IEnumerable<Connection> ForConcat(this IEnumerable<Connection> connections, IDictionary<string, object> values)
        {
            return connections.Concat(values.Select(v => new Connection(v.Key) { Value = v.Value }));
        }

        /// <summary>
        /// Each item as <paramref name="converter"/> makes it, in order.
        /// </summary>
        public static IEnumerable<TResult> Convert<T, TResult>(this IEnumerable<T> items, Func<T, TResult> converter)
        {
            return items.Select(converter);
        }

        /// <summary>
        /// The values the items point at: a port's value, a variable's value; other items as they are.
        /// </summary>
        public static object[] PointerArray(this IEnumerable<object> items)
        {
            return items.Select(item => item is Connection ? ((Connection)item).Value
                : item is AbstractSequenceProperty<object> ? ((AbstractSequenceProperty<object>)item).Value : item).ToArray();
        }

        /// <summary>
        /// What <paramref name="function"/> gives for the item; null for a null item or when it throws.
        /// </summary>
        public static TResult TryCase<T, TResult>(this T item, Func<T, TResult> function) where TResult : class
        {
            if (item == null)
                return null;
            try
            {
                return function(item);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The items every predicate holds for.
        /// </summary>
        public static IEnumerable<T> WhereAll<T>(this IEnumerable<T> items, IEnumerable<Predicate<T>> predicates)
        {
            return items.Where(item => predicates.All(p => p(item)));
        }

        /// <summary>
        /// The items, each followed by what it leads to through <paramref name="next"/>, and so on
        /// while that is not null.
        /// </summary>
        public static IEnumerable<T> CombineWhile<T>(this IEnumerable<T> items, Func<T, T> next) where T : class
        {
            foreach (T item in items)
            {
                for (T current = item; current != null; current = next(current))
                    yield return current;
            }
        }

        /// <summary>
        /// The item when <paramref name="test"/> holds for it, else what <paramref name="fallback"/> gives.
        /// </summary>
        public static T NullCheck<T>(this T item, Func<T, bool> test, Func<T> fallback)
        {
            return item != null && test(item) ? item : fallback();
        }

        /// <summary>
        /// The first item, through <paramref name="select"/>; what <paramref name="fallback"/>
        /// gives when there is none.
        /// </summary>
        public static T NullCheck<T>(this IEnumerable<T> items, Func<T, T> select, Func<T> fallback) where T : class
        {
            T first = items.FirstOrDefault();
            return first != null ? select(first) : fallback();
        }

        /// <summary>
        /// The position of the port among the items: the port itself or its name; -1 when neither is there.
        /// </summary>
        public static int IndexOf(this object[] items, Connection connection)
        {
            return System.Array.FindIndex(items, item => item == connection || (item is string && (string)item == connection.Name));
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
