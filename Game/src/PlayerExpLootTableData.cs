using Ixtarex.Engine;
using Ixtarex.Collections;
using Game.Tracking;

namespace Game
{
	public partial class PlayerExpLootTableData : LootTableData
	{
		/// <summary>
		/// Player experience, in an amount rolled between the row's min and max.
		/// </summary>
		public override LevelRewardData GenerateRewards(PlayerProfileComponent player, GameDatabase gameDatabase, GearDataComponent gearComponent, int price = 0)
		{
			return new ExpReward { Source = RollSource, Id = Id, Amount = RollAmount() };
		}
	}
}
