using Ixtarex.Engine;
using Ixtarex.Collections;
using Game.Tracking;

namespace Game
{
	public partial class ShardLootTableData : LootTableData
	{
		/// <summary>
		/// The row's shards, in an amount rolled between its min and max.
		/// </summary>
		public override LevelRewardData GenerateRewards(PlayerProfileComponent player, GameDatabase gameDatabase, GearDataComponent gearComponent, int price = 0)
		{
			return new ShardReward(Id, RollAmount(), RollSource);
		}
	}
}
