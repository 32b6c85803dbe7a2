using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Menus.MOBA.Controls
{
    partial class MobaProgressionRewardItem
    {
        /// <summary>
        /// An item as its symbol holds it: its members made by the library, and its progress bar.
        /// </summary>
        public static MobaProgressionRewardItem CreateFromTimeline()
        {
            var item = (MobaProgressionRewardItem)Library.CreateInstance(typeof(MobaProgressionRewardItem).FullName, null);
            item.mc_progressBar = new ProgressBar { Name = "mc_progressBar" };
            item.AddChild(item.mc_progressBar);
            return item;
        }
    }
}
