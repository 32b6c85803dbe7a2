using Ixtarex.Engine.UI.Controls.List;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Menus.PowerUp.Controls
{
    /// <summary>
    /// A row of the power-up screen's champion list: the champion it shows (none for the
    /// materials' row), whether it is selected, the screen's mode it shows for, and whether the
    /// champion stands in the arena's defence.
    /// </summary>
    public class ChampionSelectorItem : FdkItemRenderer
    {
        /// <summary>
        /// The modes of the power-up screen a row shows for.
        /// </summary>
        public enum ItemMode
        {
            POWERUP,
            EVOLUTION,
        }

        public ChampionVO Champion { get; set; }

        public ItemMode Mode { get; set; }

        public bool InDefense { get; set; }
    }
}
