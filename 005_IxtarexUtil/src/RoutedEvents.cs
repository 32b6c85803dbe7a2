using System;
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
            // Handlers null.
            var routedEventNodeHandlers = node.Handlers;

            if (routedEventNodeHandlers == null)
            {
                routedEventNodeHandlers = new RoutedEventNodeHandlers();
                node.Handlers = routedEventNodeHandlers;
            }

            routedEventNodeHandlers.AddHandler(routedEvent, handler);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveHandler<T>(this IRoutedEventNode node, RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler)
            where T : RoutedEventArgs
        {
            if (node == null)
                throw new ArgumentNullException(nameof(node));

            // Removing from a node with no handlers is a no-op.
            if (node.Handlers == null)
                return;

            node.Handlers.RemoveHandler(routedEvent, handler);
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
    }
}
