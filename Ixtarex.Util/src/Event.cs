/*
 * Generic delegate types for events that carry an item, a changed value or a changing value.
 */
namespace Ixtarex.Util {
    public delegate void ItemEventHandler<T>(object sender, ItemEventArgs<T> e);
    public delegate void ValueChangedEventHandler<T>(object sender, ValueChangedEventArgs<T> e);
    public delegate void ValueChangingEventHandler<T>(object sender, ValueChangingEventArgs<T> e);
}
