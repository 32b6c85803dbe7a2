namespace Game
{
	/// <summary>
	/// A coupon's equipable reward: the equipable of that name, level and rarity (the bundle's
	/// Item is the equipable itself).
	/// </summary>
	public class EquipableReward : LevelRewardData
	{
		public string Rarity { get; private set; }

		public EquipableReward(string equipableName, int level, string rarity)
			: base(equipableName, 1, default(TrackingSource))
		{
			Level = level;
			Rarity = rarity;
		}
	}
}
