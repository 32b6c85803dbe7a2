using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Finds the destinations of the game's guided tours: the components that know a kind of
	/// destination (OutfitDataComponent its outfits) add a getter, asked in turn by name.
	/// </summary>
	[Component("Game/Tour Agent")]
	public class TourAgent : Component
	{
		readonly List<Func<string, object>> destinationGetters = new List<Func<string, object>>();

		/// <summary>
		/// Adds a getter of destinations by name (null for a name it doesn't know).
		/// </summary>
		public void AddDestinationGetter(Func<string, object> getter)
		{
			if (getter != null && !destinationGetters.Contains(getter))
				destinationGetters.Add(getter);
		}

		/// <summary>
		/// The destination of that name from the first getter that knows it, null when none does.
		/// </summary>
		public object GetDestination(string name)
		{
			foreach (Func<string, object> getter in destinationGetters)
			{
				object destination = getter(name);
				if (destination != null)
					return destination;
			}
			return null;
		}
	}
}
