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

		/// <summary>
		/// A faction is listed under its name (its object's: the level's "Neutral", ...). In a program that runs a match
		/// server's world beside its own (a played-on server), the server's running faction keeps its name: the server's
		/// characters take their sides by it.
		/// </summary>
		internal void Add(FactionComponent faction)
		{
			FactionComponent listed;
			if (faction.FactionName != null && !(factionsByName.TryGetValue(faction.FactionName, out listed) && listed.World != faction.World && new Game.Util.ApplicationRole(listed.World).IsMultiplayerServer))
				factionsByName[faction.FactionName] = faction;
		}

		/// <summary>
		/// Unlisted by itself: a destroyed faction is off its object already.
		/// </summary>
		internal void Remove(FactionComponent faction)
		{
			foreach (KeyValuePair<string, FactionComponent> listed in new List<KeyValuePair<string, FactionComponent>>(factionsByName))
				if (listed.Value == faction)
					factionsByName.Remove(listed.Key);
		}
	}
}
