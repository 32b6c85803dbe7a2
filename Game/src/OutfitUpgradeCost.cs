namespace Game
{
	/// <summary>
	/// One row of the outfit upgrade costs: at an outfit level, the amount of an item that the
	/// upgrade takes.
	/// </summary>
	public class OutfitUpgradeCost
	{
		public int Level { get; set; }
		public int ItemId { get; set; }
		public int AmountToUpgrade { get; set; }
	}
}
