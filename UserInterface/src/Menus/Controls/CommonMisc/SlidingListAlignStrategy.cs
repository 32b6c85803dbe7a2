using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using System.Runtime.CompilerServices;
using M = System.Runtime.CompilerServices.MethodImplAttribute;
using O = System.Runtime.CompilerServices.MethodImplOptions;

namespace UserInterface.Menus.Controls.CommonMisc
{
	/// <summary>
	/// This list layouting mechanism is to be used with an item which is transparent - it will be cut off from the right.
	/// </summary>
	public class SlidingListAlignStrategy : TopAlignedList
	{
        /// <summary>
        /// Content is loaded for every placed index, but height is calculated only from
        /// visibleFirstIndex on. With visibleFirstIndex 3, index 2 gets content without a new
        /// height, and index 3 gets both.
        /// </summary>
        [M(O.NoInlining)]
		public override void PlaceItemBack(DisplayObject item, int index)
		{
			// Base placement runs before any content is loaded or measured.
			base.PlaceItemBack(item, index);
			
			// Loaded before CalculateItemHeight, so the height is taken with the content already
			// in place.
			LoadItemContent(index);
			
			if(index >= FirstVisibleIndex)
				CalculateItemHeight(index);
		}
		
		#region Move
		/// Move the logic operation code into that method
        [M(O.NoInlining)]
		public override void Move(Vector2 deltaPos, int firstVisibleItemIndex, int firstMainItemIndex, bool applyElasticDistance, out int newFirstMainItemIndex)
		{
			/// Move the visual presentation objects (it is virtual, base implementation simply moves the mainItems container by deltaPosition.Y)
			VisualMove(deltaPos,applyElasticDistance);
			/// Recalculate the positionY values of the various container items / Recalculate first visible and last visible index (it is virtual)
			LayoutAfterMove(deltaPos, firstVisibleItemIndex, firstMainItemIndex, out newFirstMainItemIndex);
		}
		#endregion

        [M(O.NoInlining)]
		public SlidingListAlignStrategy()
		{
		}
	}
}
