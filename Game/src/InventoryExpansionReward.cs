/*
 * A reward with a fixed amount of 1 whose source is derived from its id; it has no Give of its
 * own.
 */
using Ixtarex.DeltaDNA;
using Ixtarex.Sequences;
using TrackingStatsType = Ixtarex.DeltaDNA.GameState.Items.Item.StatsType;
using Game.Tracking;

namespace Game
{
	public class InventoryExpansionReward : LevelRewardData
	{
		public InventoryExpansionReward()
		{ }

		public InventoryExpansionReward(PlayerProfileComponent profile, string id)
			: base(id, 1, SpecialRewardData.GetSource(id))
		{
		}
	}
}
