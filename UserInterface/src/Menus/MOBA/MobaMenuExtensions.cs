using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Menus.MOBA.Controls;

namespace UserInterface.Menus.MOBA
{
    /// <summary>
    /// What the MOBA screens do alike with their party's slots.
    /// </summary>
    public static class MobaMenuExtensions
    {
        /// <summary>
        /// A slot of the party opens the search of a player to invite into it (the slot's player, when
        /// it holds one).
        /// </summary>
        public static void OpenSendSlot(this MenuBase menu, MobaGroupListProvider provider, int index)
        {
            RootManager.Instance.routerManager.Route("MobaSearchList", provider.GetDataForIndex<PlayerVO>(index), true);
        }
    }
}
