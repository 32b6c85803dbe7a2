/*
 * Holds one sell price table row: a category, a rarity and a star count, with a price for each
 * gear slot that is read back by slot number through the indexer.
 */
namespace Game
{
	public class GearSellPrice
	{

		public const int UnknownSellPrice = 4999;

		string _category;
		public string Category { set => _category = value; }

		Rarity.Type _rarity;
		public Rarity.Type Rarity { set => _rarity = value; }

		int _stars;
		public int Stars { set => _stars = value; }


		int _slot1;
		public int Slot1 { set => _slot1 = value; }


		int _slot2;
		public int Slot2 { set => _slot2 = value; }

		int _slot3;
		public int Slot3 { set => _slot3 = value; }

		int _slot4;
		public int Slot4 { set => _slot4 = value; }

		int _slot5;
		public int Slot5 { set => _slot5 = value; }

		int _slot6;
		public int Slot6 { set => _slot6 = value; }

		/// <summary>
		/// Slots count from 1, so this[1] returns Slot1, while 0, 7 or any other index returns
		/// UnknownSellPrice instead of throwing.
		/// </summary>
		public int this[int index]
		{
			get
			{
				switch (index)
				{
					case 1: return _slot1;
					case 2: return _slot2;
					case 3: return _slot3;
					case 4: return _slot4;
					case 5: return _slot5;
					case 6: return _slot6;
					default: return UnknownSellPrice;
				}
			}

		}
	}
}
