using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
    /// <summary>
    /// Makes routed events: RoutedEvent.Create&lt;T&gt;(RoutingStrategy.Bubble) is a new bubbling
    /// RoutedEvent&lt;T&gt;.
    /// </summary>
    public static class RoutedEvent
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RoutedEvent<T> Create<T>(RoutingStrategy routingStrategy)
            where T : RoutedEventArgs
        {
            return new RoutedEvent<T>(routingStrategy);
        }
    }
}
