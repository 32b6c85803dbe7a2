using System;
using System.Collections.Generic;
using System.Linq;
using Game;

namespace UserInterface.Bridges.Mission.VO
{
    /// <summary>
    /// The gears a campaign's missions drop, as their texts show them.
    /// </summary>
    public static class CampaignGearVO
    {
        /// <summary>
        /// The text style of each gear quality, by its rarity's index: the rarity's name in lower case.
        /// </summary>
        public static readonly List<string> GEAR_QUALITYRARITY_LIST = Enum.GetNames(typeof(Rarity.Type)).Select(name => name.ToLowerInvariant()).ToList();
    }

    /// <summary>
    /// The gear stats as their texts name them.
    /// </summary>
    public static class GearStat
    {
        /// <summary>
        /// The string id of the stat's name: its definition's description in the gear tables (its
        /// type's name for a stat they don't define).
        /// </summary>
        public static string GetDisplayStat(GearStatsType stat)
        {
            GearDataComponent gearData = Ixtarex.Engine.GameApplication.Instance.GameDefinition?.GetComponent<GearDataComponent>(true);
            return gearData?.GearStats?.Find(definition => definition.Type == stat)?.Desc ?? stat.ToString();
        }
    }
}
