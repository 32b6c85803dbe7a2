using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Level-wide state of the fog of war, shared by the fog components and their items.
	/// </summary>
	internal static class FogOfWarSystem
	{
		/// <summary>
		/// Number of active fog components (FogOfWarComponent.OnActivate/OnDeactivate).
		/// </summary>
		public static int ResourceCount;

		/// <summary>
		/// The active fog components by the faction whose vision each shows.
		/// </summary>
		static readonly Dictionary<FactionType, FogOfWarComponent> fogOfWarComponentsByFaction = new Dictionary<FactionType, FogOfWarComponent>();

		/// <summary>
		/// The fog drawn in the level: the last fog component activated, null while none is active.
		/// </summary>
		public static FogOfWarComponent CurrentFogOfWarComponent { get; private set; }

		/// <summary>
		/// The active fog component of that faction, or null.
		/// </summary>
		public static FogOfWarComponent GetFogOfWarComponentByFaction(FactionType faction)
		{
			FogOfWarComponent fogOfWar;
			fogOfWarComponentsByFaction.TryGetValue(faction, out fogOfWar);
			return fogOfWar;
		}

		/// <summary>
		/// A fog component became active: it is its faction's fog and the current one.
		/// </summary>
		public static void Register(FogOfWarComponent fogOfWar)
		{
			fogOfWarComponentsByFaction[fogOfWar.Faction] = fogOfWar;
			CurrentFogOfWarComponent = fogOfWar;
		}

		/// <summary>
		/// A fog component became inactive: it is no longer its faction's fog nor the current one.
		/// </summary>
		public static void Unregister(FogOfWarComponent fogOfWar)
		{
			if (GetFogOfWarComponentByFaction(fogOfWar.Faction) == fogOfWar)
				fogOfWarComponentsByFaction.Remove(fogOfWar.Faction);
			if (CurrentFogOfWarComponent == fogOfWar)
				CurrentFogOfWarComponent = null;
		}
	}
}
