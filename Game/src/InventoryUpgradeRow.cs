/*
 * One upgrade step: the level reached, the bonus for that level, and the currency id and amount it
 * costs.
 */
namespace Game
{
	public class InventoryUpgradeRow
	{

		int _upgradeLevel;

		public int UpgradeLevel { get => _upgradeLevel; set => _upgradeLevel = value; }

		int _bonus;

		public int Bonus { get => _bonus; set => _bonus = value; }

		string _currency;

		public string Currency { get => _currency; set => _currency = value; }


		int _cost;

		public int Cost { get => _cost; set => _cost = value; }
	}
}
