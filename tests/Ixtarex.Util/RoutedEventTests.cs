/*
 * Tests routed events on a minimal node tree. A bubbling event runs the raising node's handlers,
 * then its ancestors' handlers, until one sets Handled. A direct event runs only the raising
 * node's handlers. A removed handler is not called, and a handler may remove itself while a raise
 * is running.
 */
using System.Collections.Generic;
using Ixtarex.Util;
using Xunit;

namespace Tests.Util
{
    public class RoutedEventTests
    {
        class Node : IRoutedEventNode
        {
            RoutedEventNodeHandlers handlers;

            public Node(Node parent = null)
            {
                Parent = parent;
            }

            public IRoutedEventNode Parent { get; }

            /// <summary>
            /// Handlers are created lazily: with create false, a node that never had a handler
            /// returns null.
            /// </summary>
            public IRoutedEventNodeHandlers GetRoutedEventNodeHandlers(bool create)
            {
                return create ? handlers ?? (handlers = new RoutedEventNodeHandlers()) : handlers;
            }
        }

        class PingArgs : RoutedEventArgs { }

        [Fact]
        public void BubbledEventReachesAncestorsUntilHandled()
        {
            var root = new Node();
            var middle = new Node(root);
            var leaf = new Node(middle);
            var ping = new RoutedEvent<PingArgs>(RoutingStrategy.Bubble);
            var seen = new List<string>();

            leaf.AddHandler(ping, (sender, e) => seen.Add("leaf"));
            // The sender stays the raising leaf even at the middle node, and setting Handled there
            // stops the bubble before root.
            middle.AddHandler(ping, (sender, e) => { seen.Add(sender == leaf ? "middle from leaf" : "middle"); e.Handled = true; });
            root.AddHandler(ping, (sender, e) => seen.Add("root"));

            leaf.RaiseEvent(ping, new PingArgs());

            Assert.Equal(new[] { "leaf", "middle from leaf" }, seen);
        }

        [Fact]
        public void DirectEventStaysOnItsNodeAndRemovedHandlersAreNotCalled()
        {
            var parent = new Node();
            var child = new Node(parent);
            // No strategy is given; the parent's handler is not called, so the default routing
            // stays on the raising node.
            var ping = new RoutedEvent<PingArgs>();
            var calls = 0;
            // A handler typed for the base RoutedEventArgs is accepted for a PingArgs event.
            RoutedEventHandler<RoutedEventArgs> counter = (sender, e) => calls++;
            RoutedEventHandler<PingArgs> removed = (sender, e) => calls += 100;

            child.AddHandler(ping, counter);
            child.AddHandler(ping, removed);
            parent.AddHandler(ping, counter);
            child.RemoveHandler(ping, removed);

            child.RaiseEvent(ping, new PingArgs());

            Assert.Equal(1, calls);
        }

        [Fact]
        public void HandlerMayRemoveItselfWhileTheEventRuns()
        {
            var node = new Node();
            var ping = new RoutedEvent<PingArgs>();
            var calls = 0;
            RoutedEventHandler<PingArgs> once = null;
            // once is declared before it is assigned so the lambda can refer to itself; because it
            // removes itself during the first raise, the second raise finds no handler.
            once = (sender, e) => { calls++; node.RemoveHandler(ping, once); };

            node.AddHandler(ping, once);
            node.RaiseEvent(ping, new PingArgs());
            node.RaiseEvent(ping, new PingArgs());

            Assert.Equal(1, calls);
        }
    }
}
