using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Managers;

namespace UserInterface.Menus.Inventory
{
    /// <summary>
    /// One row of a champion preview's stats list: of the stats the preview shows, the one at the
    /// row's place, with the value the champion has before combat (the champions table's, through
    /// the inventory bridge).
    /// </summary>
    public class SimpleStatsItem : Sprite
    {
        /// <summary>
        /// The row's place in its list (the list sets it).
        /// </summary>
        public int Index;

        protected TextBase tf_statName;
        protected TextBase tf_statValue;

        protected ChampionVO _champion;
        protected List<Game.Stats.Type> _displayedStats;

        public SimpleStatsItem()
        {
            InitSymbols();
        }

        /// <summary>
        /// The stats the preview shows, in row order: the row shows the one at its place.
        /// </summary>
        public List<Game.Stats.Type> DisplayedStats
        {
            set
            {
                _displayedStats = value;
                RefreshData();
            }
        }

        /// <summary>
        /// The profile's hero of that unique id, with its stats before combat.
        /// </summary>
        public void SetChampion(int uniqueID)
        {
            _champion = InventoryBridge.Instance.GetChampions().Find(vo => vo.UniqueID == uniqueID);
            if (_champion != null)
            {
                InventoryBridge.Instance.FillChampionStats(_champion);
            }
            RefreshData();
        }

        protected virtual void RefreshData()
        {
            if (_champion == null || _displayedStats == null || Index >= _displayedStats.Count || _champion.PreCombatStats == null)
            {
                return;
            }
            Game.Stats.Type stat = _displayedStats[Index];
            tf_statName.Text = LocalizationManager.GetString(stat.ToString());
            tf_statValue.Text = _champion.PreCombatStats[stat].ToString();
        }
    }
}
