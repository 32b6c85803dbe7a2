/*
 * Empty base class that the reset and datacenter rewards derive from.
 */
using Ixtarex.DeltaDNA;
using Ixtarex.Sequences;
using TrackingStatsType = Ixtarex.DeltaDNA.GameState.Items.Item.StatsType;
using Game.Tracking;

namespace Game
{
	public class SpecialReward : LevelRewardData
	{
	}
}
