using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Controls.List
{
    /// <summary>
    /// What the list strategies share: the items of a list stand in its holder in the order of their
    /// indexes, one after the other along the list's axis, each spaced from the one before it by the
    /// row spacing (a vertical list) or the column spacing (a horizontal one).
    /// </summary>
    internal static class ListLayout
    {
        internal static float Start(DisplayObject item, bool horizontal)
        {
            return horizontal ? item.X : item.Y;
        }

        internal static float End(DisplayObject item, bool horizontal)
        {
            return horizontal ? item.X + item.Width : item.Y + item.Height;
        }

        internal static float Spacing(ListSettings setting, bool horizontal)
        {
            return horizontal ? setting.ColumnSpacing : setting.RowSpacing;
        }

        internal static void MoveTo(DisplayObject item, bool horizontal, float start)
        {
            if (horizontal)
                item.X = start;
            else
                item.Y = start;
        }

        /// <summary>
        /// The item, the last child of the holder, goes after the child before it, or at first
        /// when it is the only one.
        /// </summary>
        internal static void PlaceBack(DisplayObjectContainer holder, ListSettings setting, DisplayObject item, bool horizontal, float first)
        {
            int index = holder.GetChildIndex(item);
            MoveTo(item, horizontal, index > 0 ? End(holder.GetChildAt(index - 1), horizontal) + Spacing(setting, horizontal) : first);
        }

        /// <summary>
        /// The item, the first child of the holder, goes before the child after it, or at first
        /// when it is the only one.
        /// </summary>
        internal static void PlaceFront(DisplayObjectContainer holder, ListSettings setting, DisplayObject item, bool horizontal, float first)
        {
            int index = holder.GetChildIndex(item);
            float size = horizontal ? item.Width : item.Height;
            MoveTo(item, horizontal, index + 1 < holder.NumChildren ? Start(holder.GetChildAt(index + 1), horizontal) - Spacing(setting, horizontal) - size : first);
        }

        /// <summary>
        /// Moves the items by the delta along the axis. The first item of the list stops at
        /// minFirst and the last one at maxLast (both within the elastic distance while it
        /// applies); a list shorter than that stays at its start. Gives the index of the first item
        /// reaching past viewStart.
        /// </summary>
        internal static int Move(DisplayObjectContainer holder, ListSettings setting, int itemCount, Vector2 deltaPos, int firstVisibleItemIndex, bool applyElasticDistance, bool horizontal, float minFirst, float maxLast, float viewStart)
        {
            int count = holder.NumChildren;
            if (count == 0)
                return firstVisibleItemIndex;
            float delta = horizontal ? deltaPos.X : deltaPos.Y;
            float elastic = applyElasticDistance ? setting.ElasticBoundsDistance : 0;
            float first = Start(holder.GetChildAt(0), horizontal);
            float last = End(holder.GetChildAt(count - 1), horizontal);
            if (firstVisibleItemIndex + count >= itemCount && last + delta < maxLast - elastic)
                delta = maxLast - elastic - last;
            if (firstVisibleItemIndex == 0 && first + delta > minFirst + elastic)
                delta = minFirst + elastic - first;
            int firstMain = firstVisibleItemIndex;
            for (int i = 0; i < count; i++)
            {
                DisplayObject item = holder.GetChildAt(i);
                MoveTo(item, horizontal, Start(item, horizontal) + delta);
                if (End(item, horizontal) <= viewStart && i + 1 < count)
                    firstMain = firstVisibleItemIndex + i + 1;
            }
            return firstMain;
        }
    }
}
