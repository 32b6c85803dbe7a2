/*
 * Declares an event handler type that gets a sender and the event arguments for one item of type
 * T.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
    public delegate void CollectionItemEventHandler<T>(object sender, CollectionItemEventArgs<T> e);
}
