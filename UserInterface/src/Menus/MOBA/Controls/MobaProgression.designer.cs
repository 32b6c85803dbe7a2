using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Menus.Inventory.Controls;

namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>
    /// The members of the panel's timeline that its code looks up by name: the hint button, the
    /// daily reward's icon holder, the weekly reward path, and the daily bar and the description's
    /// scroll indicator, which the timeline places before the panel sets itself up.
    /// </summary>
    public partial class MobaProgression
    {
        private Sprite btn_hints;
        private Sprite mc_icon;
        private RewardPathList lv_progressionRewardPath;

        protected override void OnAdded()
        {
            if (GetChildByName("mc_dailyProgressBar") == null)
                AddChild(new ProgressBar { Name = "mc_dailyProgressBar" });
            if (GetChildByName("mc_scrollIndicator") == null)
                AddChild(new SimpleScrollIndicator { Name = "mc_scrollIndicator" });
            base.OnAdded();
        }

        /// <summary>
        /// The weekly reward path as the timeline lays it out: three reward items, each made as its
        /// symbol.
        /// </summary>
        private class RewardPathList : ListView
        {
            public const int ITEM_COUNT = 3;

            public RewardPathList() : base(typeof(MobaProgressionRewardItem))
            {
                CreateItemFunction = (index, args) => MobaProgressionRewardItem.CreateFromTimeline();
                DataProvider = new object[ITEM_COUNT];
                ItemCount = ITEM_COUNT;
            }
        }
    }
}
