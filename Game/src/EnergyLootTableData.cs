using Ixtarex.Engine;
using Ixtarex.Collections;
using Game.Tracking;

namespace Game
{
	public partial class EnergyLootTableData : LootTableData
	{
		/// <summary>
		/// The row's energy, in an amount rolled between its min and max.
		/// </summary>
		public override LevelRewardData GenerateRewards(PlayerProfileComponent player, GameDatabase gameDatabase, GearDataComponent gearComponent, int price = 0)
		{
			return new EnergyReward(player, Id, RollAmount(), RollSource);
		}
	}
}
