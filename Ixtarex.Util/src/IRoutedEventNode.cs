/*
 * Contracts for nodes that each expose a parent and a handler store, which is fetched with a
 * create flag and keyed by routed-event object, plus the routing strategies and a handler delegate
 * that takes the sender node and typed args.
 */
using System;
using System.Collections.Generic;

namespace Ixtarex.Util {
    public interface IRoutedEventNode {
        IRoutedEventNode Parent { get; }
        IRoutedEventNodeHandlers GetRoutedEventNodeHandlers(bool create);
    }

    public interface IRoutedEventNodeHandlers {
        IEnumerable<Delegate> GetHandlers(object routedEvent); //! pointless ienumerable optimization
        void AddHandler(object routedEvent, Delegate handler);
        void RemoveHandler(object routedEvent, Delegate handler);
    }

    public enum RoutingStrategy {
        Bubble,
        Tunnel,

        Direct
    }

    public delegate void RoutedEventHandler<in T>(IRoutedEventNode sender, T e) where T : RoutedEventArgs;
}
