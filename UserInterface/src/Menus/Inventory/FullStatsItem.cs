using UserInterface.Components;

namespace UserInterface.Menus.Inventory
{
    /// <summary>
    /// A stats row that shows, beside the champion's value before combat, its base value and the
    /// bonus its gear gives on top of it.
    /// </summary>
    public class FullStatsItem : SimpleStatsItem
    {
        protected TextBase tf_statBase;
        protected TextBase tf_statBonus;

        protected override void RefreshData()
        {
            base.RefreshData();
            if (_champion == null || _displayedStats == null || Index >= _displayedStats.Count || _champion.BaseStats == null || _champion.PreCombatStats == null)
            {
                return;
            }
            Game.Stats.Type stat = _displayedStats[Index];
            tf_statBase.Text = _champion.BaseStats[stat].ToString();
            tf_statBonus.Text = "+" + (_champion.PreCombatStats[stat] - _champion.BaseStats[stat]);
        }
    }
}
