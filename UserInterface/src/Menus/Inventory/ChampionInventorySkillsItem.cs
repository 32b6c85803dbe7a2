using Ixtarex.Engine.UI.Controls.List;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Menus.Inventory
{
    /// <summary>
    /// One skill of a champion's skills list: the skill its list hands it.
    /// </summary>
    public class ChampionInventorySkillsItem : FdkItemRenderer
    {
        public SkillVO SkillVO { get { return Data as SkillVO; } }

        /// <summary>
        /// Whether a tap on the skill shows the inventory's skill tooltip.
        /// </summary>
        public bool UseInventoryTooltip { get; set; }
    }
}
