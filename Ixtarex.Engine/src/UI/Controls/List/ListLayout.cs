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
        /// applies); a list shorter than that stays at its start. Gives the index of the item nearest
        /// viewStart: the first one whose middle is past it. The strategy is told how far the items
        /// went, with how far they were moved since it last laid them.
        /// </summary>
        internal static int Move(DisplayObjectContainer holder, ListSettings setting, int itemCount, Vector2 deltaPos, int firstVisibleItemIndex, bool applyElasticDistance, bool horizontal, float minFirst, float maxLast, float viewStart, ListStrategyBase strategy)
        {
            if (holder.NumChildren == 0)
                return firstVisibleItemIndex;
            MoveItems(holder, setting, itemCount, deltaPos, firstVisibleItemIndex, applyElasticDistance, horizontal, minFirst, maxLast, strategy);
            return FirstMain(holder, horizontal, firstVisibleItemIndex, viewStart);
        }

        /// <summary>
        /// Moves the items by the delta along the axis, within the bounds as Move does (the first
        /// child the item at firstVisibleItemIndex), and tells the strategy how far they went.
        /// </summary>
        internal static void MoveItems(DisplayObjectContainer holder, ListSettings setting, int itemCount, Vector2 deltaPos, int firstVisibleItemIndex, bool applyElasticDistance, bool horizontal, float minFirst, float maxLast, ListStrategyBase strategy)
        {
            int count = holder.NumChildren;
            if (count == 0)
                return;
            // Items moved outside the strategy (by the list) count as its move too.
            float moved = strategy.MovedSinceLaid(horizontal);
            float delta = horizontal ? deltaPos.X : deltaPos.Y;
            float elastic = applyElasticDistance ? setting.ElasticBoundsDistance : 0;
            float first = Start(holder.GetChildAt(0), horizontal);
            float last = End(holder.GetChildAt(count - 1), horizontal);
            if (firstVisibleItemIndex + count >= itemCount && last + delta < maxLast - elastic)
                delta = maxLast - elastic - last;
            if (firstVisibleItemIndex == 0 && first + delta > minFirst + elastic)
                delta = minFirst + elastic - first;
            for (int i = 0; i < count; i++)
            {
                DisplayObject item = holder.GetChildAt(i);
                MoveTo(item, horizontal, Start(item, horizontal) + delta);
            }
            strategy.Moved(moved + delta, minFirst, maxLast);
            strategy.Laid(holder.GetChildAt(0), horizontal);
        }

        /// <summary>
        /// The index of the item nearest viewStart as the items stand: the first one whose middle
        /// is past it (the first child the item at firstVisibleItemIndex).
        /// </summary>
        internal static int FirstMain(DisplayObjectContainer holder, bool horizontal, int firstVisibleItemIndex, float viewStart)
        {
            int count = holder.NumChildren;
            int firstMain = firstVisibleItemIndex;
            for (int i = 0; i + 1 < count; i++)
            {
                DisplayObject item = holder.GetChildAt(i);
                if ((Start(item, horizontal) + End(item, horizontal)) * 0.5f <= viewStart)
                    firstMain = firstVisibleItemIndex + i + 1;
            }
            return firstMain;
        }

        /// <summary>
        /// The first and the last index within the view bounds; a gap before the first child or
        /// after the last one holds as many more items as fill it at their size.
        /// </summary>
        internal static System.Tuple<int, int> VisibleRange(DisplayObjectContainer holder, ListSettings setting, bool horizontal, int shownFrom, int itemCount)
        {
            int count = holder.NumChildren;
            if (count == 0)
                return System.Tuple.Create(shownFrom, shownFrom);
            float viewStart = horizontal ? setting.ViewBounds.X : setting.ViewBounds.Y;
            float viewEnd = viewStart + (horizontal ? setting.ViewBounds.Width : setting.ViewBounds.Height);
            float spacing = Spacing(setting, horizontal);
            DisplayObject firstChild = holder.GetChildAt(0);
            DisplayObject lastChild = holder.GetChildAt(count - 1);
            int first = 0;
            while (first < count - 1 && End(holder.GetChildAt(first), horizontal) <= viewStart)
                first++;
            int last = count - 1;
            while (last > first && Start(holder.GetChildAt(last), horizontal) >= viewEnd)
                last--;
            first += shownFrom;
            last += shownFrom;
            float firstStep = End(firstChild, horizontal) - Start(firstChild, horizontal) + spacing;
            if (Start(firstChild, horizontal) > viewStart && firstStep > 0)
                first = System.Math.Max(0, shownFrom - (int)System.Math.Ceiling((Start(firstChild, horizontal) - viewStart) / firstStep));
            float lastStep = End(lastChild, horizontal) - Start(lastChild, horizontal) + spacing;
            if (End(lastChild, horizontal) < viewEnd && lastStep > 0)
                last = System.Math.Min(itemCount - 1, shownFrom + count - 1 + (int)System.Math.Ceiling((viewEnd - End(lastChild, horizontal)) / lastStep));
            return System.Tuple.Create(first, System.Math.Max(first, last));
        }

        /// <summary>
        /// The index of the last item shown that starts before the view bounds' end.
        /// </summary>
        internal static int LastInView(DisplayObjectContainer holder, ListSettings setting, bool horizontal, int firstVisibleIndex)
        {
            float viewEnd = horizontal ? setting.ViewBounds.X + setting.ViewBounds.Width : setting.ViewBounds.Y + setting.ViewBounds.Height;
            int last = holder.NumChildren - 1;
            while (last > 0 && Start(holder.GetChildAt(last), horizontal) >= viewEnd)
                last--;
            return firstVisibleIndex + last;
        }

        /// <summary>
        /// Whether the first item of the list is shown, its start within the view bounds' start.
        /// </summary>
        internal static bool IsAtBeginning(DisplayObjectContainer holder, ListSettings setting, int firstVisibleIndex)
        {
            Rectangle view = setting.ViewBounds;
            DisplayObject first = holder.NumChildren > 0 ? holder.GetChildAt(0) : null;
            return first == null || firstVisibleIndex == 0 && first.X >= view.X - 0.5f && first.Y >= view.Y - 0.5f;
        }

        /// <summary>
        /// Whether the last item of the list is shown, its end within the view bounds' end.
        /// </summary>
        internal static bool IsAtEnd(DisplayObjectContainer holder, ListSettings setting, int firstVisibleIndex, int itemCount)
        {
            Rectangle view = setting.ViewBounds;
            DisplayObject last = holder.NumChildren > 0 ? holder.GetChildAt(holder.NumChildren - 1) : null;
            return last == null || firstVisibleIndex + holder.NumChildren == itemCount && last.X + last.Width <= view.X + view.Width + 0.5f && last.Y + last.Height <= view.Y + view.Height + 0.5f;
        }

        /// <summary>
        /// An index out of the list's items; a looped list has no end, only an empty one is out.
        /// </summary>
        internal static bool OutOfBounds(ListSettings setting, int itemCount, int index)
        {
            return setting.Looped ? itemCount == 0 : index < 0 || index >= itemCount;
        }

        /// <summary>
        /// The index increment items on from the index; a looped list goes round.
        /// </summary>
        internal static int NextIndex(ListSettings setting, int itemCount, int index, int increment)
        {
            int next = index + increment;
            return setting.Looped && itemCount > 0 ? ((next % itemCount) + itemCount) % itemCount : next;
        }

        /// <summary>
        /// The first selectable index met going from the index one item at a time in the
        /// direction (1 on, -1 back), the index itself first; -1 when there is none.
        /// </summary>
        internal static int ValidIndex(IListStrategy strategy, int index, int direction)
        {
            for (int i = index; i >= 0 && i < strategy.ItemCount; i += direction == 0 ? 1 : System.Math.Sign(direction))
            {
                if (strategy.IsItemSelectable(i))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Lays the shown items again one after the other by the strategy, from the first one.
        /// </summary>
        internal static void Relay(DisplayObjectContainer holder, IListStrategy strategy)
        {
            for (int i = 0; i < holder.NumChildren; i++)
                strategy.PlaceItemBack(holder.GetChildAt(i), strategy.ItemIndexByChildIndex(i));
        }

        /// <summary>
        /// How far the item's centre is from the centre of the view bounds.
        /// </summary>
        internal static float DistanceToView(ListSettings setting, DisplayObject item)
        {
            Rectangle view = setting.ViewBounds;
            Vector2 offset = new Vector2(item.X + item.Width * 0.5f - view.X - view.Width * 0.5f, item.Y + item.Height * 0.5f - view.Y - view.Height * 0.5f);
            return (float)System.Math.Sqrt(offset.X * offset.X + offset.Y * offset.Y);
        }
    }
}
