using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// The factions that run, by name (a FactionComponent is listed from its creation to its
	/// destruction). A character takes its faction by name from here
	/// (CharacterComponent.SetFactionWithName).
	/// </summary>
	internal class Factions
	{
		static readonly Factions instance = new Factions();

		readonly Dictionary<string, FactionComponent> factionsByName = new Dictionary<string, FactionComponent>();

		public static Factions Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// The faction of that name, or null (also for a null name).
		/// </summary>
		public FactionComponent Faction(string name)
		{
			FactionComponent faction;
			if (name != null && factionsByName.TryGetValue(name, out faction))
				return faction;
			return null;
		}

		/// <summary>
		/// The running factions.
		/// </summary>
		public IEnumerable<FactionComponent> All
		{
			get { return factionsByName.Values; }
		}

		internal void Add(FactionComponent faction)
		{
			if (faction.Name != null)
				factionsByName[faction.Name] = faction;
		}

		internal void Remove(FactionComponent faction)
		{
			FactionComponent listed;
			if (faction.Name != null && factionsByName.TryGetValue(faction.Name, out listed) && listed == faction)
				factionsByName.Remove(faction.Name);
		}
	}
}
