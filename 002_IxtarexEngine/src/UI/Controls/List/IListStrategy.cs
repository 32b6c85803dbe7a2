using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls.List
{
    /// <summary>
    /// How a list lays out its items in their holder: placed one by one at the front or the back,
    /// and moved together by a drag.
    /// </summary>
    public interface IListStrategy
    {
        void SetItemsHolder(DisplayObjectContainer holder);

        void SetListSetting(ListSettings setting);

        void SetItemCount(int count);

        void PlaceItemFront(DisplayObject item, int index);

        void PlaceItemBack(DisplayObject item, int index);

        void Move(Vector2 deltaPos, int firstVisibleItemIndex, int firstMainItemIndex, bool applyElasticDistance, out int newFirstMainItemIndex);
    }
}
