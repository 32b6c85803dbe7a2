namespace Game
{
	/// <summary>
	/// The data of an equipable the profile knows (set by the template): its id, hero, rarity and
	/// level, and the string resource of its name.
	/// </summary>
	public class EquipableData
	{
		public string EquipableID { get; set; }
		public string HeroId { get; set; }
		public string RarityKey { get; set; }
		public int Level { get; set; }
		public int NameResourceID { get; set; }

		/// <summary>
		/// A new equipable of this data, owned by the given owner (none: null).
		/// </summary>
		public Equipable Clone(object owner)
		{
			return new Equipable
			{
				EquipableID = EquipableID, HeroId = HeroId, RarityKey = RarityKey, Level = Level, NameResourceID = NameResourceID,
				Owner = owner, GlobalID = System.Guid.NewGuid().ToString(), ItemID = EquipableID,
			};
		}
	}

	/// <summary>
	/// An equipable item made from its data: its own global id and its owner.
	/// </summary>
	public class Equipable : EquipableData
	{
		public string GlobalID { get; set; }
		public string ItemID { get; set; }
		public object Owner { get; set; }
	}
}
