/*
 * Stores one node's routed-event handlers, keyed by the event object, with each event's handlers
 * kept in insertion order in a LinkedHashSet. The dictionary is created on the first add, so a
 * store that was never added to answers every lookup with no handlers and ignores removals.
 * RoutedEvents.Process reads the handlers through GetHandlers when an event reaches the node.
 */
using Ixtarex.Collections;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
    public class RoutedEventNodeHandlers : IRoutedEventNodeHandlers
    {
        Dictionary<object, LinkedHashSet<Delegate>> routedEvents;

        /// <summary>
        /// The handlers of routedEvent in the order they were added; none for an unknown event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<Delegate> GetHandlers(object routedEvent)
        {
            LinkedHashSet<Delegate> handlers = null;

            routedEvents?.TryGetValue(routedEvent, out handlers);

            // The live set is returned, not a copy; Process copies it before calling any handler.
            return (IEnumerable<Delegate>)handlers ?? Array.Empty<Delegate>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddHandler(object routedEvent, Delegate handler)
        {
            if (routedEvents == null)
            {
                routedEvents = new Dictionary<object, LinkedHashSet<Delegate>>();
            }

            LinkedHashSet<Delegate> handlers;

            if (!routedEvents.TryGetValue(routedEvent, out handlers))
            {
                handlers = new LinkedHashSet<Delegate>();

                routedEvents.Add(routedEvent, handlers);
            }

            handlers.AddLast(handler);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveHandler(object routedEvent, Delegate handler)
        {
            if (routedEvents == null)
                return;

            LinkedHashSet<Delegate> handlers;

            if (!routedEvents.TryGetValue(routedEvent, out handlers))
                return;

            // An event whose last handler is removed keeps its empty set in the dictionary.
            handlers.Remove(handler);
        }

        /// <summary>
        /// Raises the routed event from the node whose handlers these are.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RaiseEvent<T>(IRoutedEventNode node, RoutedEvent<T> routedEvent, T args)
            where T : RoutedEventArgs
        {
            node.RaiseEvent(routedEvent, args);
        }
    }
}
