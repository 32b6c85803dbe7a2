using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
    public static class RoutedEvents
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddHandler<T>(this IRoutedEventNode node, RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler)
            where T : RoutedEventArgs
        {
            // Handler storage is created on the first add, so nodes that never register keep
            // no handlers.
            var routedEventNodeHandlers = node.GetRoutedEventNodeHandlers(true);

            routedEventNodeHandlers.AddHandler(routedEvent, handler);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveHandler<T>(this IRoutedEventNode node, RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler)
            where T : RoutedEventArgs
        {
            if (node == null)
                throw new ArgumentNullException(nameof(node));

            // Removing from a node with no handlers is a no-op.
            node.GetRoutedEventNodeHandlers(false)?.RemoveHandler(routedEvent, handler);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RaiseEvent<T>(this IRoutedEventNode node, RoutedEvent<T> routedEvent, T args)
            where T : RoutedEventArgs
        {
            if (node == null)
                throw new ArgumentNullException(nameof(node));

            // A null routedEvent raises nothing. Args must be non-null for Bubble and Direct,
            // because Raise assigns its Source.
            routedEvent?.Raise(node, args);
        }

        /// <summary>
        /// Calls the node's handlers of routedEvent in the order they were added, with the source
        /// as sender. Handlers added or removed meanwhile take effect at the next raise.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Process<T>(this IRoutedEventNodeHandlers handlers, RoutedEvent<T> routedEvent, T args)
            where T : RoutedEventArgs
        {
            foreach (RoutedEventHandler<T> handler in handlers.GetHandlers(routedEvent).ToArray())
                handler(args.Source, args);
        }
    }
}
