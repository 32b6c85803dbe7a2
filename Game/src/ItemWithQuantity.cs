using System.Globalization;
using System.Linq;

namespace Game
{
	/// <summary>
	/// What a resource is: a plain resource or a champion's.
	/// </summary>
	public enum ItemResourceType
	{
		Resource,
		Champion,
	}

	/// <summary>
	/// An item and its quantity as a reward code names them: "item.quantity" (the '.' the codes'
	/// kinds are separated with); without a readable quantity, one. A champion's item is an id of
	/// the champions table.
	/// </summary>
	public class ItemWithQuantity
	{
		public string ItemId { get; private set; }
		public int Quantity { get; private set; }
		public ItemResourceType ResourceType { get; private set; }

		public ItemWithQuantity(string code)
		{
			code = code ?? string.Empty;
			int dot = code.LastIndexOf('.');
			int quantity;
			if (dot >= 0 && int.TryParse(code.Substring(dot + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out quantity))
			{
				ItemId = code.Substring(0, dot);
				Quantity = quantity;
			}
			else
			{
				ItemId = code;
				Quantity = 1;
			}
			GameDatabase database = GameDatabase.Instance;
			ResourceType = database != null && database.Heroes != null && database.Heroes.Any(hero => hero.HeroID == ItemId) ? ItemResourceType.Champion : ItemResourceType.Resource;
		}
	}
}
