using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Forces which characters are present for the player, set by the template of the object that
	/// carries it. Without a running one, or with no names given, every character is available.
	/// </summary>
	[Component("Meta/PlayerPresenceForce", false)]
	public class PlayerPresenceForce : RunningInstanceComponent<PlayerPresenceForce>
	{
		/// <summary>
		/// Names of the characters forced present; the others are not available.
		/// </summary>
		public List<string> AvailableCharacters { get; set; } = new List<string>();

		/// <summary>
		/// True when no presence is forced or the character's name is among the forced ones.
		/// </summary>
		public static bool IsCharacterAvailable(string characterName)
		{
			var force = Instance;
			return force == null || force.AvailableCharacters == null || force.AvailableCharacters.Count == 0 || force.AvailableCharacters.Contains(characterName);
		}
	}
}
