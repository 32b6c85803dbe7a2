/*
 * Top-aligned list strategy whose Move override returns the incoming first main item index
 * unchanged, whatever deltaPos or elastic flag is passed.
 */
namespace UserInterface.Controls.CommonMisc
{
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Controls.List;

    public class TopAlignedListStrategy : TopAlignedList
    {
        public override void Move(Vector2 deltaPos, int firstVisibleItemIndex, int firstMainItemIndex, bool applyElasticDistance, out int newFirstMainItemIndex)
        {
            newFirstMainItemIndex = firstMainItemIndex;
        }
    }
}
