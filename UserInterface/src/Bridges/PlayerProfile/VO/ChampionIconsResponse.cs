using System.Collections.Generic;
using Game;

namespace UserInterface.Bridges.PlayerProfile.VO
{
	/// <summary>
	/// The icons of the player's champions: each hero id's icon path from the champions table.
	/// </summary>
	public class ChampionIconsResponse : UserInterfaceRequestResponse
	{
		public Dictionary<string, string> Icons { get; } = new Dictionary<string, string>();
	}
}
