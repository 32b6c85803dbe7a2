using Ixtarex.Engine;
using Ixtarex.Collections;
using Game.Tracking;

namespace Game
{
	public partial class CurrencyLootTableData : LootTableData
	{
		/// <summary>
		/// The row's currency, in an amount rolled between its min and max.
		/// </summary>
		public override LevelRewardData GenerateRewards(PlayerProfileComponent player, GameDatabase gameDatabase, GearDataComponent gearComponent, int price = 0)
		{
			return new CurrencyReward(Id, RollAmount(), RollSource);
		}
	}
}
