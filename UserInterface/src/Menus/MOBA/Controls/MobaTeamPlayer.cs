using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>
    /// A tab of the MOBA lobby: its name, marked while it is the current one.
    /// </summary>
    public class MobaTeamPlayer : Sprite
    {
        private TextBase tf_label;
        private Sprite mc_selected;

        public MobaTeamPlayer()
        {
            InitSymbols();
        }

        public MobaTab? Tab { get; private set; }

        /// <summary>
        /// The item shows its tab, marked when the tab is the current one; null clears it.
        /// </summary>
        public void InitItem(MobaTab? tab, int currentTabIndex)
        {
            Tab = tab;
            tf_label.Text = tab.HasValue ? tab.Value.ToString() : string.Empty;
            mc_selected.Visible = tab.HasValue && (int)tab.Value == currentTabIndex;
        }
    }
}
