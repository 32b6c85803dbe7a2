/*
 * Declares the state of a guild-war defense menu with no behavior of its own: two DefenseTeam
 * lists named for R1 and R2 with leader totals, champion list settings and filter, an inventory
 * bridge, drag and selection counters, a player-only flag and a nullable round-2 choice.
 */
using System.Collections.Generic;
using Game;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Menus.GuildWar.Controls;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using UserInterface.Common;
using Ixtarex.Aspects;

namespace UserInterface.Menus.GuildWar
{
    [FastAccessProvider]
    internal class GuildWarDefense : MenuBase
    {
        public int R1TotalLeaders
        { get; private set; }

        public int R2TotalLeaders
        { get; private set; }

        private ListSettings listSettings;

        private List<ChampionVO> _championList;

        private InventoryBridge _inventoryBridge;

        private ChampionFilter combatChampionFilter;

        private int _dragItemIndexOfChampionsList;

        private bool showPlayerOnly;

        /// <summary>
        /// Nullable, so it can hold an undecided state apart from true and false.
        /// </summary>
        private bool? forceAddToR2List;

        private int selectionCounter;

        private int r2AddCounter;

        private Sprite mc_Defense;

        private DefenseTeam list_defenseTeamR1;

        private DefenseTeam list_defenseTeamR2;

        private Sprite mc_championsHolder;
    }
}
