/*
 * Declares the callbacks an observer gets from an ObservableCollection. Each callback gets the
 * sender, the item and its index, in pairs: one before and one after each add or remove.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
    public interface ICollectionObserver<T>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnItemAdded(ObservableCollection<T> sender, T item, int index);
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnItemRemoved(ObservableCollection<T> sender, T item, int index);
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnBeforeItemAdded(ObservableCollection<T> sender, T item, int index);
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnBeforeItemRemoved(ObservableCollection<T> sender, T item, int index);
    }
}
