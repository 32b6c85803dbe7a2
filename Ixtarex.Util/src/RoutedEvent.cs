/*
 * Raises an event on a node in a tree of IRoutedEventNode objects. The source node's own handlers
 * run first, then the handlers registered on the event itself. With the bubble strategy, the
 * handlers of each ancestor up the Parent chain run next, until one of them marks the arguments
 * handled. Node handlers live in each node's store, keyed by the event object, while the
 * event-level handlers form one delegate chain held by this object.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
    public class RoutedEvent<T>
        where T : RoutedEventArgs
    {
        /// <summary>
        /// Picks the next ancestor while bubbling, by stepping to the node's Parent.
        /// </summary>
        private Func<T, IRoutedEventNode, IRoutedEventNode> findNextNode = (a, n) => n.Parent;
        private RoutingStrategy strategy;
        private RoutedEventHandler<T> registeredHandlers;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RoutedEvent()
        {
            // The parameterless and name constructors raise on the source node alone.
            strategy = RoutingStrategy.Direct;
        }

        /// <summary>
        /// A direct event known by a name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RoutedEvent(string name) : this()
        {
            Name = name;
        }

        /// <summary>
        /// The name the event was made with; null when it was given none.
        /// </summary>
        public string Name { get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RoutedEvent(RoutingStrategy routingStrategy)
        {
            strategy = routingStrategy;
        }

        /// <summary>
        /// Registers the handler on routedEvent itself, with no node: it is called at each raise of
        /// that event, on whatever node it is raised (or none), after the node's own handlers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Register(RoutedEventHandler<T> handler, RoutedEvent<T> routedEvent)
        {
            routedEvent.registeredHandlers += handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Unregister(RoutedEventHandler<T> handler, RoutedEvent<T> routedEvent)
        {
            routedEvent.registeredHandlers -= handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Raise(IRoutedEventNode node, T args)
        {
            switch (strategy)
            {
                case RoutingStrategy.Bubble:
                    {
                        // Source is written into args before any handler runs, so both the
                        // handlers and the bubbling walk read the start node from it.
                        args.Source = node;

                        DirectRaise(args);

                        // Bubbling starts even when a source handler set Handled; Handled is
                        // checked only after each ancestor's handlers.
                        BubbleRaise(args);
                    }
                    break;

                case RoutingStrategy.Direct:
                    {
                        args.Source = node;

                        DirectRaise(args);
                    }
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DirectRaise(T args)
        {
            // A node with no handler storage returns null and is skipped. The event-level handlers
            // still run, with a null sender when there is no source.
            var handlers = args.Source?.GetRoutedEventNodeHandlers(false);

            if (handlers != null)
            {
                handlers.Process(this, args);
            }

            registeredHandlers?.Invoke(args.Source, args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BubbleRaise(T args)
        {
            // Starts at the source's parent; the event-level handlers are not called again for
            // ancestors.
            var node = args.Source.Parent;

            while (node != null)
            {
                var handlers = node.GetRoutedEventNodeHandlers(false);

                if (handlers != null)
                {
                    handlers.Process(this, args);
                    if (args.Handled)
                        return;
                }

                node = findNextNode(args, node);
            }
        }
    }
}
