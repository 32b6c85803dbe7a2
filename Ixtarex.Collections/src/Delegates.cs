/*
 * Declares a callback type that gets an IndexedListItemArgs for items of type T.
 */
namespace Ixtarex.Collections
{
    public delegate void IndexedListItemDelegate<T>(IndexedListItemArgs<T> e);
}
