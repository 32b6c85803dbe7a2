using Ixtarex.Engine;
using Ixtarex.Collections;
using Game.Tracking;

namespace Game
{
	public partial class GenericLootTableData : LootTableData
	{
		/// <summary>
		/// A row whose Type column names its item's kind: a currency or an energy of its id, in an
		/// amount rolled between its min and max; null (logged) for another kind.
		/// </summary>
		public override LevelRewardData GenerateRewards(PlayerProfileComponent player, GameDatabase gameDatabase, GearDataComponent gearComponent, int price = 0)
		{
			switch (Type)
			{
				case "Currency":
					return new CurrencyReward(Id, RollAmount(), RollSource);
				case "Energy":
					return new EnergyReward(player, Id, RollAmount(), RollSource);
			}
			Ixtarex.Log.Warning("GenericLootTableData: no reward for a row of type " + Type + " (" + Id + ")");
			return null;
		}
	}
}
