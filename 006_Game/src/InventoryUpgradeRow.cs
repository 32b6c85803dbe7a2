namespace Game
{
	/// <summary>
	/// One bag upgrade step: its level, the bonus it grants, and its price in a currency.
	/// </summary>
	public class InventoryUpgradeRow
	{

		int _upgradeLevel;

		public int UpgradeLevel { set => _upgradeLevel = value; }

		int _bonus;

		public int Bonus { set => _bonus = value; }

		string _currency;

		public string Currency { set => _currency = value; }


		int _cost;

		public int Cost { set => _cost = value; }
	}
}
