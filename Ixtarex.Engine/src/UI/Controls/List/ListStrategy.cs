using System;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Controls.List
{
    /// <summary>
    /// The strategy of a list made with the kind of layout it names and its settings: it lays the
    /// items as the strategy of that kind does (TopAlignedList, LeftAlignedList,
    /// HorizontalCenteredList); a grid's rows go one below the other.
    /// </summary>
    public class ListStrategy : ListStrategyBase, IListStrategy
    {
        private readonly ListStrategies kind;

        private ListSettings setting;

        private DisplayObjectContainer holder;

        private int itemCount;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ListStrategy(ListStrategies kind, Type itemType, Rectangle listBounds, Rectangle? viewBounds = null, float itemScale = 1, int indexIncrement = 1, float rowSpacing = 0, float columnSpacing = 0, bool looped = false, float toNearestMultiplier = 0.1f, float valueToValueMultiplier = 0.1f, float throwMultiplier = 0.75f, float elasticBoundsDistance = 20)
        {
            this.kind = kind;
            setting = new ListSettings(this, itemType, listBounds, viewBounds, itemScale, indexIncrement, rowSpacing, columnSpacing, looped, toNearestMultiplier, valueToValueMultiplier, throwMultiplier, elasticBoundsDistance);
        }

        protected override DisplayObjectContainer ItemsHolder => holder;

        protected override ListSettings ListSetting => setting;

        protected override int ListItemCount => itemCount;

        protected override ListStrategies Kind => kind;

        int IListStrategy.ItemCount => itemCount;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetItemsHolder(DisplayObjectContainer holder)
        {
            this.holder = holder;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetListSetting(ListSettings setting)
        {
            this.setting = setting;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetItemCount(int count)
        {
            itemCount = count;
        }

        public bool IsHorizontal() => kind == ListStrategies.Horizontal || kind == ListStrategies.HorizontalCentered;

        private bool Centered => kind == ListStrategies.HorizontalCentered;

        private float CenterX => setting.ListBounds.X + setting.ListBounds.Width * 0.5f;

        protected override float ListStart(DisplayObject first) => !IsHorizontal() ? setting.ListBounds.Y : Centered ? CenterX - first.Width * 0.5f : setting.ListBounds.X;

        /// <summary>
        /// Across the list's axis an item stands at the top or the left of the bounds (in the
        /// middle of their height when centred).
        /// </summary>
        private void PlaceAcross(DisplayObject item)
        {
            if (!IsHorizontal())
                item.X = setting.ListBounds.X;
            else
                item.Y = Centered ? setting.ListBounds.Y + (setting.ListBounds.Height - item.Height) * 0.5f : setting.ListBounds.Y;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlaceItemFront(DisplayObject item, int index)
        {
            PlaceAcross(item);
            ListLayout.PlaceFront(holder, setting, item, IsHorizontal(), Anchored(ListStart(item)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlaceItemBack(DisplayObject item, int index)
        {
            PlaceAcross(item);
            ListLayout.PlaceBack(holder, setting, item, IsHorizontal(), Anchored(ListStart(item)));
        }

        /// <summary>
        /// The list runs from the start of its bounds and stops at their end; centred, the first and
        /// the last items stop at the centre, and the main item is the one on it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Move(Vector2 deltaPos, int firstVisibleItemIndex, int firstMainItemIndex, bool applyElasticDistance, out int newFirstMainItemIndex)
        {
            newFirstMainItemIndex = firstMainItemIndex;
            if (holder.NumChildren > 0)
            {
                bool horizontal = IsHorizontal();
                float start = horizontal ? setting.ListBounds.X : setting.ListBounds.Y;
                float end = start + (horizontal ? setting.ListBounds.Width : setting.ListBounds.Height);
                float viewStart = start;
                if (Centered)
                {
                    viewStart = CenterX;
                    start = CenterX - holder.GetChildAt(0).Width * 0.5f;
                    end = CenterX + holder.GetChildAt(holder.NumChildren - 1).Width * 0.5f;
                }
                newFirstMainItemIndex = ListLayout.Move(holder, setting, itemCount, deltaPos, firstVisibleItemIndex, applyElasticDistance, horizontal, start, end, viewStart, this);
            }
            mainItemIndex = newFirstMainItemIndex;
        }
    }
}
