/*
 * Holds a price in two currencies, each an id and a quantity, set through write-only properties
 * with nothing to read them back.
 */
namespace Game
{
	public class ChaosOrbCost
	{

		string _primaryCurrencyId;
		public string PrimaryCurrencyId { set => _primaryCurrencyId = value; }


		int _primaryCurrencyQty;
		public int PrimaryCurrencyQty { set => _primaryCurrencyQty = value; }

		string _secondaryCurrencyId;
		public string SecondaryCurrencyId { set => _secondaryCurrencyId = value; }


		int _secondaryCurrencyQty;
		public int SecondaryCurrencyQty { set => _secondaryCurrencyQty = value; }

	} // class ChaosOrbCost
} // namespace Game
